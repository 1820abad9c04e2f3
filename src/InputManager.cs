using System;
using UnityEngine;

/// <summary>
/// The taps on the game world: each press of the screen, as the point of the world it shows.
/// </summary>
public class InputManager : MonoSingleton<InputManager>
{
    public event Action<Vector3> OnTap;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Tap(MonoSingleton<GameManager>.Instance.gameCamera.ScreenToWorldPoint(Input.mousePosition));
        }
    }

    /// <summary>A tap on the world at that point, from the screen or from the auto tap power-up.</summary>
    public void Tap(Vector3 worldPosition)
    {
        OnTap?.Invoke(worldPosition);
    }
}
