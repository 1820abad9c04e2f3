using DG.Tweening;
using Evmevan;
using UnityEngine;

/// <summary>
/// A creature part come out of an event chest: hidden under its cover at first, then revealed as the part's sprite,
/// with its name fading in below.
/// </summary>
public class ChestCustomCreaturePartUI : MonoBehaviour
{
    public tk2dSprite coverSprite;
    public tk2dSprite partSprite;
    public tk2dTextMesh nameText;

    public void UpdateItem(CustomCreaturePartSettings part)
    {
        partSprite.SetSprite(part.sprite);
        nameText.SetText(Language.Get(part.shortKey, "CustomCreatures"));
    }

    public void SetTextAlpha(float alpha)
    {
        nameText.SetAlpha(alpha);
    }

    /// <summary>Shows the cover in place of the part.</summary>
    public void HideItem()
    {
        coverSprite.gameObject.SetActiveWithCheck(true);
        coverSprite.transform.localScale = Vector3.one;
        partSprite.gameObject.SetActiveWithCheck(false);
    }

    /// <summary>The cover shrinks away over the first half, the part grows in over the second.</summary>
    public Tween RevealItem(float duration)
    {
        return DOTween.Sequence()
            .Append(coverSprite.transform.DOScale(0f, duration / 2f))
            .AppendCallback(delegate
            {
                coverSprite.gameObject.SetActiveWithCheck(false);
                partSprite.transform.localScale = Vector3.zero;
                partSprite.gameObject.SetActiveWithCheck(true);
            })
            .Append(partSprite.transform.DOScale(1f, duration / 2f));
    }

    public Tween FadeInText(float duration, float delay)
    {
        return nameText.DOToAlpha(1f, duration).SetDelay(delay);
    }
}
