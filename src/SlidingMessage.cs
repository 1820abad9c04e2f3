using DG.Tweening;
using UnityEngine;

/// <summary>
/// A message with an icon that slides in from the side of the screen and stays until it is hidden, or, when shown to
/// hide by itself, until autoHideDelay seconds have passed; it slides in and out in tweenDuration seconds.
/// </summary>
public class SlidingMessage : MonoBehaviour
{
    public tk2dTextMesh messageText;
    public tk2dSprite iconSprite;
    public float tweenDuration = 0.3f;
    public float autoHideDelay = 5f;
    /// <summary>The local X off the screen that it slides in from and out to.</summary>
    public float hiddenPositionX = -1500f;
    public float shownPositionX;

    public void Show(string message, tk2dSpriteData icon, bool autoHide)
    {
        CancelInvoke("Hide");
        messageText.SetText(message);
        iconSprite.SetSprite(icon);
        transform.DOKill();
        transform.localPosition = new Vector3(hiddenPositionX, transform.localPosition.y, transform.localPosition.z);
        gameObject.SetActive(true);
        transform.DOLocalMoveX(shownPositionX, tweenDuration).SetEase(Ease.OutQuad);
        if (autoHide)
        {
            Invoke("Hide", autoHideDelay);
        }
    }

    public void Hide()
    {
        CancelInvoke("Hide");
        transform.DOKill();
        transform.DOLocalMoveX(hiddenPositionX, tweenDuration).SetEase(Ease.InSine).OnComplete(() => gameObject.SetActive(false));
    }
}
