/// <summary>
/// How the level being played was chosen; any other kind plays the developer's level.
/// </summary>
public enum GameKind
{
    Campaign, Editor, RandomServerLevel, Dev
}

/// <summary>
/// Unknown is what a new level has until CheckAndFix makes it Scores.
/// </summary>
public enum WinCondition
{
    Unknown, None, Scores, DestroyTargetItems, CollectTargetItems, ShowTargetItems, DestroyAllMovingJelly, DestroyAllJelly, DestroyAllChocolate
}

public enum LostCondition
{
    MovesOut, TimeOut, NoPossibleMoves, HarvestDroped
}

public enum LoseConditionForLevelArrange
{
    None, Moves, Time
}

public enum MusicTrackKind
{
    Menu, InGame
}
