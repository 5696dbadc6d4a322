/*
 * Checks LevelConfig's own rules on a bare component. CheckAndFix corrects invalid limits and
 * targets, the name and text follow the campaign and index, and fresh ids are new 32-digit hex
 * strings. Limits grow with the global failure count, and the limits in force decide the lose
 * condition.
 */
using UnityEngine;
using Xunit;

public class LevelRulesTests : EngineTest
{
    private static LevelConfig NewLevel()
    {
        return new GameObject("Level").AddComponent<LevelConfig>();
    }

    [Fact]
    public void ALevelIsNamedFixedAndDescribedAsItsCommentsSay()
    {
        LevelConfig level = NewLevel();
        level.Campaign = Campaign.Winter;
        level.Index = 7;
        level.MoveLimit = -5;
        level.TimeLimit = -3;
        level.TargetScore = 0;
        // CheckAndFix turns moves -5 into 1, time -3 into 0 and target 0 into 1, and picks the
        // Scores win condition.
        level.CheckAndFix();

        Assert.Equal(1, level.MoveLimit);
        Assert.Equal(0, level.TimeLimit);
        Assert.Equal(1, level.TargetScore);
        Assert.Equal(WinCondition.Scores, level.WinCondition);
        Assert.Equal("pets07", level.Name);
        level.description = "snow";
        Assert.Equal("Winter 7 pets07 (snow)", level.ToString());
        Assert.Equal("Score 1 points", level.GetTargetText());
        Assert.Equal(37, level.IndexTotal);
        Assert.Equal(Race.Dogs, level.GetRace());

        level.AssignRandomUid();
        string first = level.id;
        level.AssignRandomUid();
        Assert.Matches("^[0-9a-f]{32}$", level.id);
        Assert.NotEqual(first, level.id);
    }

    [Fact]
    public void LimitsGrowWithFailuresAndDecideTheLoseCondition()
    {
        LevelConfig level = NewLevel();
        // The level is made the current level before any failure is counted.
        The.levelAbstract = level;
        level.MoveLimit = 20;
        level.TimeLimit = 60;
        Assert.Equal(LoseConditionForLevelArrange.Moves, level.LoseConditionForLevelArrange);

        GlobalLogic.UpdateTimesFailed();
        GlobalLogic.UpdateTimesFailed();
        // Two failures raise 20 moves to 24; seven failures in all raise 60 seconds to 90.
        Assert.Equal(24, level.GetMoveLimit());
        Assert.EndsWith("in 24 moves", level.GetFullTargetText());
        for (int i = 0; i < 5; i++)
        {
            GlobalLogic.UpdateTimesFailed();
        }
        Assert.Equal(90, level.GetTimeLimit());

        level.MoveLimit = 0;
        // A zero move limit stays zero and hands the lose condition to time; with both limits at
        // zero there is none.
        Assert.Equal(0, level.GetMoveLimit());
        Assert.Equal(LoseConditionForLevelArrange.Time, level.LoseConditionForLevelArrange);
        level.TimeLimit = 0;
        Assert.Equal(LoseConditionForLevelArrange.None, level.LoseConditionForLevelArrange);
    }
}
