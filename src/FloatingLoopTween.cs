using DG.Tweening;
using UnityEngine;

/// <summary>
/// Floats its object up and down by distance, over and over, once started, until its object is turned off.
/// </summary>
public class FloatingLoopTween : MonoBehaviour
{
    public float distance = 10f;
    public float duration = 1f;

    private Tween loopTween;

    public void StartTween()
    {
        loopTween.Kill();
        loopTween = transform.DOLocalMoveY(distance, duration).SetRelative(true).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnDisable()
    {
        loopTween.Kill();
    }
}
