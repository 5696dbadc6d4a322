using System;
using UnityEngine;

/// <summary>
/// What the rest of the game sees of the game being played: its score, moves and limits, its time,
/// and the calls that end it or cast a booster.
/// </summary>
public abstract class GameLogicAbstract : MonoBehaviour
{
    public LevelConfig DevLevel;

    public int score;
    public int moves;
    public pint MoveLimit;
    public pint TimeLimit;
    public float passedTime;
    public bool gameStarted;
    public bool gameFinished;

    /// <summary>
    /// The rubies the player had when the game scene was made.
    /// </summary>
    protected int startingRubies = Wealth.Get(WealthType.RUBIES);

    public abstract void Lose(LostCondition lostCondition, Action closeButtonAction = null);

    public abstract void CastBooster(SpellKind spellKind);

    public abstract bool CanPopupsPauseGame();
}
