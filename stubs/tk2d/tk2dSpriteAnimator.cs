// Stand-in for 2D Toolkit's tk2dSpriteAnimator: keeps whether the sprite's clip plays and at what frame rate; a clip
// played shows its frames' sprites in turn on the object's sprite, as time passes, and stops after its last frame.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public float ClipFps;

    private float clipTime;

    public bool Playing { get; private set; }

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }

    public void Play()
    {
        Playing = true;
    }

    public void Play(string clipName)
    {
        Playing = true;
    }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        Play(clip, 0f, clip != null ? clip.fps : 0f);
    }

    /// <summary>Plays the clip from that time (seconds) at the frame rate given.</summary>
    public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
    {
        CurrentClip = clip;
        ClipFps = overrideFps;
        clipTime = clipStartTime * overrideFps;
        Playing = true;
        ShowFrame();
    }

    public void Stop()
    {
        Playing = false;
    }

    /// <summary>Stops and shows the clip's first frame.</summary>
    public void StopAndResetFrame()
    {
        Playing = false;
        clipTime = 0f;
        ShowFrame();
    }

    private void Update()
    {
        if (Playing && CurrentClip != null)
        {
            clipTime += Time.deltaTime * ClipFps;
            if (clipTime >= CurrentClip.frames.Length)
            {
                clipTime = CurrentClip.frames.Length - 1;
                Playing = false;
            }
            ShowFrame();
        }
    }

    private void ShowFrame()
    {
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite != null && CurrentClip != null && CurrentClip.frames.Length > 0)
        {
            sprite.SetSprite(CurrentClip.frames[Mathf.Clamp((int)clipTime, 0, CurrentClip.frames.Length - 1)].spriteName);
        }
    }
}
