// Stand-in for 2D Toolkit's tk2dSpriteAnimationFrame: one frame of a clip, by the name of the sprite it shows.
using System;

[Serializable]
public class tk2dSpriteAnimationFrame
{
    public string spriteName;
}
