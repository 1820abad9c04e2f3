/*
 * Wraps the tk2dUIItem on the same object, adding one if absent, and forwards its clicks. Awake
 * subscribes the handler, so clicks arrive from then on. While IsEnabled is true, a click raises
 * OnClick, then OnClickUIItem with the item, then plays the click sound; otherwise only the
 * disabled sound plays. Subclasses can override IsEnabled, Awake, Start and the handler.
 */
using System;
using UnityEngine;

/// <summary>
/// A tappable sprite: its tk2dUIItem's clicks reach OnClick while the button is enabled; a disabled button only
/// plays the disabled sound.
/// </summary>
public class SpriteButton : MonoBehaviour
{
    private tk2dUIItem uiItem;
    protected bool isEnabled = true;

    public event Action OnClick;
    public event Action<tk2dUIItem> OnClickUIItem;

    public virtual bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    protected virtual void Awake()
    {
        GetUIItem().OnClickUIItem += UIItemClickHandler;
    }

    protected virtual void Start()
    {
    }

    public tk2dUIItem GetUIItem()
    {
        if (uiItem == null)
        {
            // Cached on first call; Awake calls it, so later callers get the same item.
            uiItem = GetComponent<tk2dUIItem>() ?? gameObject.AddComponent<tk2dUIItem>();
        }
        return uiItem;
    }

    protected virtual void UIItemClickHandler(tk2dUIItem uiItem)
    {
        if (IsEnabled)
        {
            TriggerClick();
            PlayClickAudio();
        }
        else
        {
            PlayDisabledAudio();
        }
    }

    protected void TriggerClick()
    {
        if (OnClick != null)
        {
            OnClick();
        }
        if (OnClickUIItem != null)
        {
            OnClickUIItem(GetUIItem());
        }
    }

    protected void PlayClickAudio()
    {
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.BUTTON_CLICK);
    }

    protected void PlayDisabledAudio()
    {
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.BUTTON_DISABLED);
    }
}
