using System;
using UnityEngine;

[Serializable]
public class MusicConfig
{
    public MusicTrackKind kind;
    public AudioClip clip;
}

/// <summary>
/// A pet's image for the versus screens.
/// </summary>
[Serializable]
public class MonsterTextureAlternative
{
    public MonsterKind monster;
    public Sprite texture;
}
