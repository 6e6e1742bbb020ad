using UnityEngine;

/// <summary>
/// Plays the game's sound effects through the AudioSource on its own object, the same source the
/// settings mute and set the volume of.
/// </summary>
public class SoundBase : MonoBehaviour
{
    public static SoundBase Instance;
    public AudioSource _soundBase;

    public AudioClip _button;
    public AudioClip _getDiamond;
    public AudioClip _shoot;
    public AudioClip _fail;
    public AudioClip _bird;
    public AudioClip _getScore;
    public AudioClip _getHighScore;

    void Awake()
    {
        Instance = this;
        _soundBase = GetComponent<AudioSource>();
    }
}
