using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The jade chest under the bingo board: its button opens a chest, its alert shows how many are waiting, and its
/// overlay covers the board while one opens. The open effect shakes the chest and shows it open; the close effect shows
/// it shut again.
/// </summary>
public class AncientJadeLootbox : MonoBehaviour
{
    public SpriteButton button;
    public GameObject effectOverlay;
    public AlertIcon alertIcon;
    public tk2dTextMesh alertText;
    public tk2dSprite chestSprite;
    public string closedSpriteName = "jade_chest_closed";
    public string openSpriteName = "jade_chest_open";

    public void ToggleEffectOverlay(bool isActive)
    {
        effectOverlay.SetActiveWithCheck(isActive);
    }

    public void ToggleAlertIcon(bool isActive)
    {
        alertIcon.SetActive(isActive);
    }

    public void SetAlertText(string text)
    {
        alertText.SetText(text);
    }

    public void PlayOpenChestEffect(Action onComplete)
    {
        DOTween.Sequence()
            .Append(chestSprite.transform.DOShakePosition(0.5f, 10f, 30))
            .AppendCallback(() => chestSprite.SetSprite(openSpriteName))
            .Append(chestSprite.transform.DOPunchScale(Vector3.one * 0.2f, 0.3f, 1))
            .OnComplete(() => onComplete());
    }

    public void PlayCloseChestEffect(Action onComplete)
    {
        chestSprite.SetSprite(closedSpriteName);
        chestSprite.transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 1).OnComplete(() => onComplete());
    }
}
