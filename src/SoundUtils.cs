/*
 * Keeps the sound and music volumes and mute switches in PlayerPrefs (defaults: volume 1, unmuted)
 * and plays effects on one AudioSource made at first use. Each setter saves the prefs at once and
 * calls Music.SyncVolume, so playing music follows the change; effects read the prefs at each
 * play.
 */
using UnityEngine;

/// <summary>
/// The sound and music volumes and their mute switches, kept in prefs, and the sounds played.
/// </summary>
public static class SoundUtils
{
    private static AudioSource source;

    public static float GetSoundsVolume()
    {
        return PlayerPrefs.GetFloat("sound_volume", 1f);
    }

    public static bool IsSoundMuted()
    {
        return PlayerPrefs.GetInt("sound_muted", 0) == 1;
    }

    public static void PlaySound(AudioClip clip, float volume = 1f)
    {
        if (clip == null || IsSoundMuted())
        {
            return;
        }
        if (source == null)
        {
            source = new GameObject("Sounds").AddComponent<AudioSource>();
        }
        // The caller's volume is scaled by the stored one: 0.5 at a stored 0.8 plays at 0.4.
        source.PlayOneShot(clip, volume * GetSoundsVolume());
    }

    public static void SetSoundsVolume(float volume)
    {
        SetVolume("sound_volume", volume);
    }

    public static void ToggleSound()
    {
        Toggle("sound_muted");
    }

    public static float GetMusicVolume()
    {
        return PlayerPrefs.GetFloat("music_volume", 1f);
    }

    public static bool IsMusicMuted()
    {
        return PlayerPrefs.GetInt("music_muted", 0) == 1;
    }

    public static void SetMusicVolume(float volume)
    {
        SetVolume("music_volume", volume);
    }

    public static void ToggleMusic()
    {
        Toggle("music_muted");
    }

    private static void SetVolume(string key, float volume)
    {
        PlayerPrefs.SetFloat(key, volume);
        PlayerPrefs.Save();
        Music.SyncVolume();
    }

    private static void Toggle(string key)
    {
        // Any stored value other than 1 counts as unmuted and becomes 1.
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) == 1 ? 0 : 1);
        PlayerPrefs.Save();
        Music.SyncVolume();
    }
}
