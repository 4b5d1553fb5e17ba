/*
 * Plays one looping background track for the whole game. The track lives on an object created on
 * first use and kept across scene loads. The saved setting decides whether it plays.
 */
using UnityEngine;

/// <summary>
/// Фоновая музыка: один зацикленный источник на все уровни, молчит, пока музыка выключена в настройках
/// </summary>
public static class BackgroundMusicManager
{
    private static AudioSource musicSource;

    public static void NewLevelLoaded()
    {
        // A missing key means music is on. Any stored value other than 1 means off.
        SetMusic(PlayerPrefs.HasKey("MusicOn") ? PlayerPrefs.GetInt("MusicOn") == 1 : true);
    }

    public static void SetMusic(bool on)
    {
        if (musicSource == null)
        {
            GameObject musicObj = new GameObject("BackgroundMusic");
            Object.DontDestroyOnLoad(musicObj);
            musicSource = musicObj.AddComponent<AudioSource>();
            musicSource.clip = Resources.Load<AudioClip>("Sound/music");
            musicSource.loop = true;
        }

        if (!on)
        {
            musicSource.Stop();
        }
        else if (!musicSource.isPlaying)
        {
            musicSource.Play();
        }
    }
}
