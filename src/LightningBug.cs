/*
 * A tappable bug that shows a lightning point and a glow and reports taps to listeners, with
 * itself as the sender. It starts hidden and untappable; SetActive toggles the visuals and the tap
 * collider together, while ShowLightning and HideLightning toggle only the visuals.
 */
using UnityEngine;

public class LightningBug : MonoBehaviour
{
    [SerializeField] private GameObject lightningPointObject;
    [SerializeField] private GameObject glowObject;
    [SerializeField] private Collider2D tapCollider;
    [SerializeField] private CoopInputReceiver inputReceiver;

    [SerializeField] private Transform thisTransform;

    public event System.Action<LightningBug> OnTap;

    public Transform GetTransform()
    {
        return thisTransform;
    }
    
    private void Awake()
    {
        SetActive(false);
        inputReceiver.OnTap += InputReceiverTapHandler;
    }

    private void InputReceiverTapHandler()
    {
        // Adds this instance to the receiver's parameterless tap, so one handler can serve many
        // bugs.
        if (OnTap != null)
        {
            OnTap(this);
        }
    }

    public void ShowLightning()
    {
        lightningPointObject.SetActiveWithCheck(true);
        glowObject.SetActiveWithCheck(true);
    }

    public void HideLightning()
    {
        lightningPointObject.SetActiveWithCheck(false);
        glowObject.SetActiveWithCheck(false);
    }

    public void SetActive(bool isActive)
    {
        lightningPointObject.SetActiveWithCheck(isActive);
        glowObject.SetActiveWithCheck(isActive);
        tapCollider.enabled = isActive;
    }
}
