using UnityEngine;

/// <summary>
/// Music and button clicks. Set in Awake, because DLMainMenu.Start uses it, and kept across the scene
/// load, because the battle music starts in the menu.
/// </summary>
public class DLSoundManager : MonoBehaviour
{
    public static DLSoundManager instance;

    public AudioSource musicSource;
    public AudioSource effectsSource;

    public AudioClip mainMenuMusic;
    public AudioClip battleMusic;
    public AudioClip buttonClick;

    void Awake()
    {
        // A second copy removes itself, so the first one keeps playing.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayMainMenuMusic()
    {
        PlayMusic(mainMenuMusic);
    }

    public void PlayBattleMusic()
    {
        PlayMusic(battleMusic);
    }

    public void PlayButtonClick()
    {
        effectsSource.PlayOneShot(buttonClick);
    }

    void PlayMusic(AudioClip p_clip)
    {
        musicSource.clip = p_clip;
        musicSource.loop = true;
        musicSource.Play();
    }
}
