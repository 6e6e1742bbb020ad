using UnityEngine;

/// <summary>
/// Plays the music through the AudioSource on its own object; Main swaps the menu and gameplay
/// tracks when the game state changes.
/// </summary>
public class MusicBase : MonoBehaviour
{
    public static MusicBase Instance;
    public AudioSource _musicBase;

    public AudioClip gamePlay;
    public AudioClip menuSound;

    void Awake()
    {
        Instance = this;
        _musicBase = GetComponent<AudioSource>();
    }
}
