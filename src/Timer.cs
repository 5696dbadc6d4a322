using UnityEngine;

/// <summary>
/// Counts the engine's game time from its making; a timer of no length has ended at once.
/// </summary>
public class Timer
{
    private readonly float start;
    private readonly float duration;

    public Timer() : this(0f)
    {
    }

    public Timer(float seconds)
    {
        start = Time.time;
        duration = seconds;
    }

    public bool IsEnded()
    {
        return Time.time - start >= duration;
    }

    /// <summary>
    /// The part of the time gone, from 0 to 1.
    /// </summary>
    public float GetCompletePercent()
    {
        return duration <= 0f ? 1f : Mathf.Clamp01((Time.time - start) / duration);
    }
}
