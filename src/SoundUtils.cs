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
        source.PlayOneShot(clip, volume * GetSoundsVolume());
    }
}
