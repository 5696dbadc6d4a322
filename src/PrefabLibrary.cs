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

    /// <summary>
    /// The pet's versus image of that kind; null when no config holds one.
    /// </summary>
    public static Sprite GetVersusImage(MonsterKind monster, VersusImageKind kind)
    {
        foreach (PrefabConfig config in configs)
        {
            List<MonsterTextureAlternative> images = config == null ? null : kind == VersusImageKind.Small ? config.SmallVersusImages : config.VersusImages;
            MonsterTextureAlternative image = images == null ? null : images.Find(i => i.monster == monster);
            if (image != null)
            {
                return image.texture;
            }
        }
        return null;
    }
}
