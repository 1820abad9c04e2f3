// Stand-in for 2D Toolkit's tk2dUILayout: a box given by its lower and upper corners, which tells its listeners when
// it is reshaped.
using System;
using UnityEngine;

public class tk2dUILayout : MonoBehaviour
{
    public Vector3 bMin;
    public Vector3 bMax;

    public event Action<Vector3, Vector3> OnReshape;

    public Vector3 GetMinBounds()
    {
        return bMin;
    }

    public Vector3 GetMaxBounds()
    {
        return bMax;
    }

    /// <summary>Moves the corners by dMin and dMax and raises OnReshape; there are no child layouts to move here.</summary>
    public void Reshape(Vector3 dMin, Vector3 dMax, bool updateChildren)
    {
        bMin += dMin;
        bMax += dMax;
        OnReshape?.Invoke(dMin, dMax);
    }
}
