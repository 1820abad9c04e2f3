// Stand-in for 2D Toolkit's tk2dUITouch: where on the screen a touch is.
using UnityEngine;

public struct tk2dUITouch
{
    public Vector2 position;
}
