using DG.Tweening;
using UnityEngine;

/// <summary>
/// A hand that pulses over the game world to ask for a tap, until the player taps the world.
/// </summary>
public class WaitForTapEffect : MonoBehaviour
{
    public float pulseScale = 1.2f;
    public float pulseDuration = 0.5f;

    public void PlayEffect()
    {
        gameObject.SetActive(true);
        transform.DOKill();
        transform.localScale = Vector3.one;
        transform.DOScale(Vector3.one * pulseScale, pulseDuration).SetLoops(-1, LoopType.Yoyo);
        MonoSingleton<InputManager>.Instance.OnTap += WorldTappedHandler;
    }

    private void WorldTappedHandler(Vector3 worldPosition)
    {
        MonoSingleton<InputManager>.Instance.OnTap -= WorldTappedHandler;
        transform.DOKill();
        gameObject.SetActive(false);
    }
}
