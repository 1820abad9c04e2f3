// Stand-in for 2D Toolkit's tk2dUIManager: the one UI manager, made on first use, with its UI camera and the
// per-frame input event.
using System;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
    private static tk2dUIManager instance;

    // Filled by the scene data with a child object carrying a Camera.
    public Camera uiCamera;

    /// <summary>Raised every frame, after input would have been read.</summary>
    public event Action OnInputUpdate;

    public static tk2dUIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
            }
            return instance;
        }
    }

    public Camera GetUICameraForControl(GameObject control)
    {
        return uiCamera;
    }

    private void Update()
    {
        OnInputUpdate?.Invoke();
    }
}
