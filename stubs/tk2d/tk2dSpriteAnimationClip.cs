// Stand-in for 2D Toolkit's tk2dSpriteAnimationClip: a named clip of frames, each naming the sprite it shows; no art.
using System;

[Serializable]
public class tk2dSpriteAnimationClip
{
    public string name;
    public float fps = 30f;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}
