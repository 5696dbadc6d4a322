using UnityEngine;

/// <summary>
/// Plays the scenes' music tracks, found in the prefab library.
/// </summary>
public static class Music
{
    private static AudioSource source;

    public static void Play(MusicTrackKind kind)
    {
        if (source == null)
        {
            source = new GameObject("Music").AddComponent<AudioSource>();
            source.loop = true;
        }
        source.clip = PrefabLibrary.GetMusic(kind);
        SyncVolume();
        source.Play();
    }

    /// <summary>
    /// Gives the music the volume and mute kept in SoundUtils.
    /// </summary>
    public static void SyncVolume()
    {
        if (source != null)
        {
            source.volume = SoundUtils.GetMusicVolume();
            source.mute = SoundUtils.IsMusicMuted();
        }
    }
}
