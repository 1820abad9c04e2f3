using System;

/// <summary>
/// Hands the frame's Update and LateUpdate on to listeners that are not behaviours of their own or that want one
/// call a frame.
/// </summary>
public class PollingHelper : MonoSingleton<PollingHelper>
{
    public event Action OnUpdate;
    public event Action OnLateUpdate;

    private void Update()
    {
        OnUpdate?.Invoke();
    }

    private void LateUpdate()
    {
        OnLateUpdate?.Invoke();
    }
}
