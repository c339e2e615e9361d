using UnityEngine;

/// <summary>
/// Music and sound effects, each on its own AudioSource. Clips are loaded from Resources/Audio by
/// name.
/// </summary>
public class AudioManager : UnitySingleton<AudioManager>
{
    public AudioSource musicSource;
    public AudioSource effectSource;

    void Awake()
    {
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        musicSource.volume = 0.3f;
        effectSource = gameObject.AddComponent<AudioSource>();
        effectSource.volume = 0.5f;
    }

    public void PlayEffectMusic(string name)
    {
        effectSource.PlayOneShot(Resources.Load<AudioClip>("Audio/" + name));
    }

    /// <summary>
    /// "" stops the music.
    /// </summary>
    public void PlayMapMusic(string name)
    {
        if (name == "")
        {
            musicSource.Stop();
            return;
        }
        musicSource.clip = Resources.Load<AudioClip>("Audio/" + name);
        musicSource.Play();
    }

    public void SetVolumeValue(bool isMusic, float value)
    {
        if (isMusic)
        {
            musicSource.volume = value;
        }
        else
        {
            effectSource.volume = value;
        }
    }
}
