using UnityEngine;

/// <summary>
/// Plays the game's sounds at the music and sound effect volumes, which the device's settings keep. Sounds are art,
/// which is not here: an id stands for each, and nothing is heard.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    public float m_bgmVolume;
    public float m_sfxVolume;

    protected override void init()
    {
        base.init();
        m_bgmVolume = PlayerPrefs.GetFloat("BGMVolume", 1f);
        m_sfxVolume = PlayerPrefs.GetFloat("SFXVolume", 1f);
    }

    public void PlaySoundEffect(Audio audio, bool loop = false, float volume = 1f)
    {
    }

    /// <summary>Starts a looping sound; no sound is heard here.</summary>
    public void PlayLoopSound(LoopAudio loopAudio)
    {
    }

    public void SetBGMVolume(float volume)
    {
        m_bgmVolume = volume;
    }

    public void SetSFXVolume(float volume)
    {
        m_sfxVolume = volume;
    }

    public void SaveSetting()
    {
        PlayerPrefs.SetFloat("BGMVolume", m_bgmVolume);
        PlayerPrefs.SetFloat("SFXVolume", m_sfxVolume);
        PlayerPrefs.Save();
    }
}
