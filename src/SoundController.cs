using UnityEngine;

/// <summary>
/// Plays the clips of listSound while sound is on (key 28 at 0) and loops backgroundMusic while
/// music is on (key 29 at 0).
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController instance;
    public AudioClip[] listSound;
    public AudioClip backgroundMusic;
    private AudioSource sound;
    private AudioSource music;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        sound = gameObject.AddComponent<AudioSource>();
        music = gameObject.AddComponent<AudioSource>();
        music.clip = backgroundMusic;
        music.loop = true;
    }
    /// <summary>
    /// UIController.setMusic and setSound only write the keys, so the switches are followed here.
    /// </summary>
    void Update()
    {
        turnOnSound(0);
        turnOnSound(1);
    }
    /// <summary>
    /// i: 0 sound, 1 music.
    /// </summary>
    public bool checkTurnOnSoundMusic(int i)
    {
        return PlayerPrefs.GetInt(StaticVar.keySaveGame[28 + i], 0) == 0;
    }
    public void turnOnMusic(int i)
    {
        if (checkTurnOnSoundMusic(0))
        {
            sound.PlayOneShot(listSound[i]);
        }
    }
    /// <summary>
    /// Applies switch i (0 sound, 1 music) at once.
    /// </summary>
    public void turnOnSound(int i)
    {
        bool on = checkTurnOnSoundMusic(i);
        if (i == 0)
        {
            sound.mute = !on;
        }
        else if (on && !music.isPlaying)
        {
            music.Play();
        }
        else if (!on && music.isPlaying)
        {
            music.Stop();
        }
    }
}
