using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefab configs of the scenes loaded so far: popups, music tracks and images.
/// </summary>
public static class PrefabLibrary
{
    private static readonly List<PrefabConfig> configs = new List<PrefabConfig>();

    public static void Add(List<PrefabConfig> prefabConfigs)
    {
        configs.RemoveAll(c => c == null);
        foreach (PrefabConfig config in prefabConfigs)
        {
            if (config != null && !configs.Contains(config))
            {
                configs.Add(config);
            }
        }
    }

    /// <summary>
    /// Null when no config holds a popup of that type.
    /// </summary>
    public static T GetPopup<T>() where T : IngamePopup
    {
        foreach (PrefabConfig config in configs)
        {
            if (config != null && config.Popups != null)
            {
                foreach (IngamePopup popup in config.Popups)
                {
                    if (popup is T found)
                    {
                        return found;
                    }
                }
            }
        }
        return null;
    }

    public static AudioClip GetMusic(MusicTrackKind kind)
    {
        foreach (PrefabConfig config in configs)
        {
            if (config != null && config.MusicTracks != null)
            {
                MusicConfig track = config.MusicTracks.Find(t => t.kind == kind);
                if (track != null)
                {
                    return track.clip;
                }
            }
        }
        return null;
    }
}
