using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Plays levels drawn as text in the game scene of the host's part.
/// </summary>
public abstract class GameTest : EngineTest
{
    private static readonly Dictionary<char, (ItemKind kind, ColorKind color)> legend = new Dictionary<char, (ItemKind, ColorKind)>
    {
        { 'r', (ItemKind.Normal, ColorKind.Red) }, { 'g', (ItemKind.Normal, ColorKind.Green) }, { 'b', (ItemKind.Normal, ColorKind.Blue) },
        { 'c', (ItemKind.Normal, ColorKind.Green) }, { 'R', (ItemKind.Bomb, ColorKind.Red) }, { 'X', (ItemKind.PetBox, ColorKind.Red) },
        { 'P', (ItemKind.Harvest, ColorKind.Red) }, { 'K', (ItemKind.Key, ColorKind.Random) }, { 'L', (ItemKind.Lock, ColorKind.Random) },
        { 'O', (ItemKind.Obstacle, ColorKind.Red) }, { 'S', (ItemKind.StaticObstacle, ColorKind.Red) },
        { 'A', (ItemKind.Balloon, ColorKind.Red) }, { 'a', (ItemKind.Balloon, ColorKind.Blue) },
        { 'E', (ItemKind.EmptyCage, ColorKind.Random) }, { 'J', (ItemKind.Spring, ColorKind.Random) }, { 'D', (ItemKind.Diamond, ColorKind.Red) },
    };

    protected GameLogic logic;

    /// <summary>
    /// A level drawn as rows of pieces: r g b blocks, c a caged green block, R a red bomb, X a red
    /// pet box, P a red pet, K a key, L a lock, O an obstacle, S a static obstacle, A and a red and
    /// blue balloons, E an empty cage, J a spring, D a red diamond.
    /// </summary>
    internal static LevelConfig Level(WinCondition win, int moves, int target, params string[] map)
    {
        Random.InitState(7);
        LevelConfig level = GameScene.Level(map.Length, map[0].Length, 3, moves, target);
        level.WinCondition = win;
        for (int y = 0; y < map.Length; y++)
        {
            for (int x = 0; x < map[y].Length; x++)
            {
                CellConfig cell = level.GetCell(x, y);
                (cell.startItem, cell.startColor) = legend[map[y][x]];
                cell.cage = map[y][x] == 'c';
            }
        }
        return level;
    }

    protected void Play(LevelConfig level, GameKind kind = GameKind.Editor)
    {
        logic = GameScene.Load(level, kind);
        for (int i = 0; i < 600 && !logic.gameStarted; i++)
        {
            Engine.Frame();
            MissionPopup mission = Object.FindObjectOfType<MissionPopup>();
            if (mission != null)
            {
                GameScene.Press(mission.playButton);
            }
        }
        Frames(90);
    }

    protected CandyObject Piece(int x, int y)
    {
        return logic.GetCell(x, y).candy;
    }

    protected void Tap(int x, int y)
    {
        GameScene.Tap(Piece(x, y));
        Frames(90);
    }

    /// <summary>
    /// Holds the pointer's button down on one cell, moves it to another and lets it go there.
    /// </summary>
    protected void Drag(Vector3 from, Vector3 to)
    {
        Input.MovePointer(Camera.main.WorldToScreenPoint(from));
        Input.Press(KeyCode.Mouse0, true);
        Frames(2);
        Input.MovePointer(Camera.main.WorldToScreenPoint(to));
        Frames(2);
        Input.Press(KeyCode.Mouse0, false);
        Frames(90);
    }

    protected Vector3 At(int x, int y)
    {
        return logic.CandiesHolder.TransformPoint(logic.GetCell(x, y).localPosition);
    }
}
