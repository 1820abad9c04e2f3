using System;
using UnityEngine;

/// <summary>
/// Hands the frame's Update and LateUpdate on to listeners that are not behaviours of their own or that want one
/// call a frame, and ticks once a second of game time for listeners that count down.
/// </summary>
public class PollingHelper : MonoSingleton<PollingHelper>
{
    public event Action OnUpdate;
    public event Action OnLateUpdate;
    public event Action OnOneSecondInterval;

    private float secondElapsed;

    private void Update()
    {
        OnUpdate?.Invoke();
        secondElapsed += Time.deltaTime;
        if (secondElapsed >= 1f)
        {
            secondElapsed -= 1f;
            OnOneSecondInterval?.Invoke();
        }
    }

    private void LateUpdate()
    {
        OnLateUpdate?.Invoke();
    }
}
