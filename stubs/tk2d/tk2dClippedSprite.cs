// Stand-in for 2D Toolkit's tk2dClippedSprite: a sprite that keeps the part of it shown, as corners from 0 to 1.
using UnityEngine;

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Vector2 clipTopRight = Vector2.one;
}
