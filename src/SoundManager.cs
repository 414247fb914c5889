using UnityEngine;

/// <summary>
/// Plays the game's sounds and music through two AudioSources on an object it creates and keeps
/// across scenes. Sounds are silent while isQuiet is set; music is started and stopped by the
/// callers according to the "is_quiet_music" setting.
/// </summary>
public static class SoundManager
{
    /// <summary>Mutes sounds (not music); starts as the "is_quiet_sound" setting stores it.</summary>
    public static bool isQuiet = CPlayerPrefs.GetBool("is_quiet_sound", false);

    private const string HOME_MUSIC = "Sounds/home_music";
    private const string LEVEL_MUSIC = "Sounds/level_music";

    private static AudioSource soundSource;
    private static AudioSource musicSource;

    public static void ClickSound() { PlaySound("Sounds/click"); }
    public static void RightSound() { PlaySound("Sounds/right"); }
    public static void WrongSound() { PlaySound("Sounds/wrong"); }
    public static void HintSound() { PlaySound("Sounds/hint"); }
    public static void WinSound() { PlaySound("Sounds/win"); }
    public static void CountDownSound() { PlaySound("Sounds/count_down"); }
    public static void CollectStar() { PlaySound("Sounds/collect_star"); }
    public static void ConsumeHeart() { PlaySound("Sounds/consume_heart"); }
    public static void ConsumeHeartDrop() { PlaySound("Sounds/consume_heart_drop"); }
    public static void SpinSound() { PlaySound("Sounds/spin"); }
    public static void SpinFinishSound() { PlaySound("Sounds/spin_finish"); }

    /// <summary>The star collected on the level's progress bar; index 0 is the first star.</summary>
    public static void ProStar(int index) { PlaySound("Sounds/pro_star_" + (index + 1)); }

    /// <summary>A star landing on the win dialog; index 0 is the first star.</summary>
    public static void WinStar(int index) { PlaySound("Sounds/win_star_" + (index + 1)); }

    public static void PlayHomeMusic() { PlayMusic(HOME_MUSIC); }
    public static void PlayLevelMusic() { PlayMusic(LEVEL_MUSIC); }
    public static void StopHomeMusic() { StopMusic(HOME_MUSIC); }
    public static void StopLevelMusic() { StopMusic(LEVEL_MUSIC); }

    private static void PlaySound(string path)
    {
        if (isQuiet)
        {
            return;
        }
        Sources();
        soundSource.PlayOneShot(Resources.Load<AudioClip>(path));
    }

    /// <summary>One music track at a time: a new one replaces the one playing.</summary>
    private static void PlayMusic(string path)
    {
        Sources();
        var clip = Resources.Load<AudioClip>(path);
        if (musicSource.clip == clip && musicSource.isPlaying)
        {
            return;
        }
        musicSource.clip = clip;
        musicSource.Play();
    }

    private static void StopMusic(string path)
    {
        Sources();
        if (musicSource.clip == Resources.Load<AudioClip>(path))
        {
            musicSource.Stop();
        }
    }

    private static void Sources()
    {
        if (soundSource != null)
        {
            return;
        }
        var go = new GameObject("[SoundManager]");
        Object.DontDestroyOnLoad(go);
        soundSource = go.AddComponent<AudioSource>();
        soundSource.playOnAwake = false;
        musicSource = go.AddComponent<AudioSource>();
        musicSource.playOnAwake = false;
        musicSource.loop = true;
    }
}
