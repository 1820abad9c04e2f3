using System;
using UnityEngine;

/// <summary>
/// The touches on the game world: each press of the screen, as the point of the world it shows.
/// </summary>
public class InputManager : MonoSingleton<InputManager>
{
    public event Action<Vector3> OnTap;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnTap?.Invoke(MonoSingleton<GameManager>.Instance.gameCamera.ScreenToWorldPoint(Input.mousePosition));
        }
    }
}
