// Stand-in for 2D Toolkit's tk2dSpriteAnimator: keeps whether the sprite's clip plays and at what frame rate; no frames are drawn.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public float ClipFps;

    public bool Playing { get; private set; }

    public void Play()
    {
        Playing = true;
    }

    public void Play(string clipName)
    {
        Playing = true;
    }

    public void Stop()
    {
        Playing = false;
    }
}
