/*
 * Holds the game scene's effect clips, assigned on the component, and plays them through
 * SoundUtils, which skips a null clip and applies the sound mute and volume. Awake points the
 * static instance at this manager, so it names whichever manager woke last.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game scene's sound effects.
/// </summary>
public class SoundFxManager : MonoBehaviour
{
    public static SoundFxManager instance;

    public AudioClip FreeKey;
    public AudioClip UseKey;
    public AudioClip DestroyObstacle;
    public AudioClip ClearPetBox;
    public AudioClip DestroyWoodCage;
    public AudioClip StartGame;
    public AudioClip MovesBonus;
    public AudioClip WinGame;
    public AudioClip LoseGame;
    public AudioClip HarvestCollected;
    public AudioClip RocketLaunch;
    public AudioClip RocketExplosion;
    public AudioClip BoosterSelected;
    public AudioClip BoosterReady;
    public AudioClip UseBooster1;
    public AudioClip UseBooster2;
    public AudioClip UseBooster3;
    public AudioClip UseBooster4;
    public AudioClip CandyDrop;
    public AudioClip Spawn;

    /// <summary>
    /// The burn sound, one clip for each step of the score multiplier.
    /// </summary>
    public List<AudioClip> LineBurn = new List<AudioClip>();

    void Awake()
    {
        instance = this;
    }

    public void PlayCandyDropSound()
    {
        SoundUtils.PlaySound(CandyDrop);
    }

    public void PlaySpawn()
    {
        SoundUtils.PlaySound(Spawn);
    }

    /// <summary>
    /// Steps past the list reuse its last clip and negative steps its first: with three clips, step
    /// 5 plays LineBurn[2]; an empty list plays nothing.
    /// </summary>
    public void PlayLineBurn(int step)
    {
        if (LineBurn.Count > 0)
        {
            SoundUtils.PlaySound(LineBurn[Mathf.Clamp(step, 0, LineBurn.Count - 1)]);
        }
    }
}
