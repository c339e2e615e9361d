/// <summary>
/// Music and sound effects. No clips are loaded, so this keeps only what would be playing and the
/// two volumes.
/// </summary>
public class AudioManager : UnitySingleton<AudioManager>
{
    /// <summary>
    /// The area music playing; "" is none.
    /// </summary>
    public string MapMusic { get; private set; } = "";
    public float MusicVolume { get; private set; } = 0.3f;
    public float EffectVolume { get; private set; } = 0.5f;

    public void PlayEffectMusic(string name)
    {
    }

    public void PlayMapMusic(string name)
    {
        MapMusic = name;
    }

    public void SetVoliceValue(bool isMusic, float value)
    {
        if (isMusic)
        {
            MusicVolume = value;
        }
        else
        {
            EffectVolume = value;
        }
    }
}
