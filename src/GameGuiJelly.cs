using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game scene's GUI: score, target, and what is left of the moves and the time.
/// </summary>
public class GameGuiJelly : GuiBase
{
    public static GameGuiJelly instance;

    public LimitPanel timePanel;
    public LimitPanel movesPanel;
    public UILabel scoreLabel;
    public UILabel targetLabel;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The time left counts down while a time level is played.
    /// </summary>
    void Update()
    {
        GameLogic logic = The.gameLogic;
        if (logic != null && logic.gameStarted && The.level.IsTimeLimit)
        {
            timePanel.Show(Mathf.CeilToInt(logic.TimeLimit - logic.passedTime));
        }
    }

    public void SetWinCondition(WinCondition winCondition)
    {
        targetLabel.text = The.level.GetShortTargetText();
    }

    public void Sync()
    {
        GameLogic logic = The.gameLogic;
        scoreLabel.text = logic.score.ToString();
        targetLabel.text = The.level.GetShortTargetText();
        movesPanel.Show(logic.MoveLimit - logic.moves);
        timePanel.Show(Mathf.CeilToInt(logic.TimeLimit - logic.passedTime));
    }

    /// <summary>
    /// A star flies from the destroyed piece to the refill booster's button; onFinish runs when it
    /// arrives.
    /// </summary>
    public static void AnimateStar(int blocks, CandyObject candy, Action onFinish)
    {
        instance.StartCoroutine(FlyStar(onFinish));
    }

    private static IEnumerator FlyStar(Action onFinish)
    {
        yield return new WaitForSeconds(0.5f);
        onFinish();
    }
}
