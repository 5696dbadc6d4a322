using UnityEngine;

/// <summary>
/// Which scene is loaded: the game scene is the one whose game logic runs.
/// </summary>
public class ScenesLogic
{
    public bool IsGameScene()
    {
        return Object.FindObjectOfType<GameLogicAbstract>() != null;
    }
}
