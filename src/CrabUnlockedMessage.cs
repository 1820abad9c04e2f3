/*
 * A banner announcing an unlocked crab. Show sets the text and sprite, then plays a 3.4 s
 * sequence: the background fades to 0.4 alpha in 0.2 s, the message slides from x = 2500 to -2500
 * over 3 s on easingCurve, the background fades out, and the object is deactivated.
 */
using UnityEngine;
using DG.Tweening;

public class CrabUnlockedMessage : MonoBehaviour
{
    public tk2dTextMesh messageText;

    public tk2dBaseSprite background;

    public Transform messageTransform;

    public tk2dBaseSprite crabSprite;

    public AnimationCurve easingCurve;

    public void Show(string message, tk2dSpriteData crab) {
        this.messageText.SetText(message);
        this.crabSprite.SetSprite(crab);
        this.background.SetAlpha(0);
        // Sets the world X, the same space as the DOMoveX end point, so the banner enters from one
        // side and leaves by the other.
        this.messageTransform.SetPositionX(2500);
        this.gameObject.SetActive(true);

        DOTween.Sequence()
            .Append(this.background.DOToAlpha(0.4f, 0.2f))
            .Append(this.messageTransform.DOMoveX(-2500, 3, false).SetEase(this.easingCurve))
            .Append(this.background.DOToAlpha(0, 0.2f))
            .OnComplete(() => {
                this.gameObject.SetActive(false);
            });
    }

}
