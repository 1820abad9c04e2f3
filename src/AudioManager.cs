using UnityEngine;

/// <summary>
/// Plays the game's sounds. Sounds are art, which is not here: an id stands for each, and nothing is heard.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    public void PlaySoundEffect(Audio audio, bool loop = false, float volume = 1f)
    {
    }
}
