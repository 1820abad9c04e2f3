using System;
using UnityEngine;

/// <summary>
/// The touch area of a thing in the co-op battle: a tap on the world within its radius, while its collider is on,
/// reaches OnTap.
/// </summary>
public class CoopInputReceiver : MonoBehaviour
{
    public Collider2D tapCollider;
    public float tapRadius = 100f;

    public event Action OnTap;

    private void Awake()
    {
        MonoSingleton<InputManager>.Instance.OnTap += WorldTapHandler;
    }

    private void WorldTapHandler(Vector3 worldPosition)
    {
        if (tapCollider.isActiveAndEnabled && Vector3.Distance((Vector2)worldPosition, (Vector2)transform.position) <= tapRadius)
        {
            OnTap?.Invoke();
        }
    }
}
