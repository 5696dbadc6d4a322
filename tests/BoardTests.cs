using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BoardTests : EngineTest
{
    private static readonly Dictionary<char, (ItemKind kind, ColorKind color)> legend = new Dictionary<char, (ItemKind, ColorKind)>
    {
        { 'r', (ItemKind.Normal, ColorKind.Red) }, { 'g', (ItemKind.Normal, ColorKind.Green) }, { 'b', (ItemKind.Normal, ColorKind.Blue) },
        { 'c', (ItemKind.Normal, ColorKind.Green) }, { 'R', (ItemKind.Bomb, ColorKind.Red) }, { 'X', (ItemKind.PetBox, ColorKind.Red) },
        { 'P', (ItemKind.Harvest, ColorKind.Red) }, { 'K', (ItemKind.Key, ColorKind.Random) }, { 'L', (ItemKind.Lock, ColorKind.Random) },
        { 'O', (ItemKind.Obstacle, ColorKind.Red) }, { 'S', (ItemKind.StaticObstacle, ColorKind.Red) },
    };

    private GameLogic logic;

    /// <summary>
    /// A level drawn as rows of pieces: r g b blocks, c a caged green block, R a red bomb, X a red
    /// pet box, P a red pet, K a key, L a lock, O an obstacle, S a static obstacle.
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

    private void Play(LevelConfig level, GameKind kind = GameKind.Editor)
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

    private CandyObject Piece(int x, int y)
    {
        return logic.GetCell(x, y).candy;
    }

    private void Tap(int x, int y)
    {
        GameScene.Tap(Piece(x, y));
        Frames(90);
    }

    [Fact]
    public void SpecialPiecesDoWhatTheirKindSays()
    {
        Play(Level(WinCondition.Scores, 20, 100000,
            "ORrb",
            "Scgb",
            "XXgK",
            "gbbL"));
        Assert.Null(Object.FindObjectOfType<Lock>());
        Assert.Null(Object.FindObjectOfType<Key>());

        CandyObject obstacle = Piece(0, 0);
        CandyObject caged = Piece(1, 1);
        Assert.True(caged.cage);
        Tap(2, 0);
        Assert.True(obstacle == null);
        Assert.False(caged == null);
        Assert.False(caged.cage);
        Assert.IsType<StaticObstacle>(Piece(0, 1));

        Tap(0, 2);
        Assert.NotNull(Object.FindObjectOfType<HarvestCandy>());
    }

    [Fact]
    public void ATapBurnsAGroupOfTwoOrMoreAsOneMoveAndTheBoardRefills()
    {
        Play(Level(WinCondition.Scores, 20, 100000,
            "rrgb",
            "bgbg",
            "gbgb"));
        Tap(2, 0);
        Assert.Equal(0, logic.moves);
        Assert.Equal(0, logic.score);

        Tap(0, 0);
        Assert.Equal(1, logic.moves);
        Assert.Equal(40, logic.score);
        foreach (Cell cell in logic.cells)
        {
            Assert.NotNull(cell.candy);
        }
    }

    [Fact]
    public void AWonCampaignLevelFiresItsUnusedMovesAndIsRecordedWithItsStars()
    {
        Play(Level(WinCondition.Scores, 3, 20, "rrg", "gbb"), GameKind.Campaign);
        Assert.Equal(The.rubySetup.MaxLives - 1, Wealth.Get(WealthType.LIVES));

        Tap(0, 0);
        Frames(300);
        Assert.Equal(3, logic.moves);
        Assert.True(logic.score >= 40 + 2 * ScoresSetup.SugarChashMove);
        Assert.NotNull(Object.FindObjectOfType<WinLevelPopup>());
        Assert.True(ProgressLogic.IsLevelCompleted(The.level));
        Assert.Equal(3, ProgressLogic.GetStars(The.level));
        Assert.Equal(The.rubySetup.MaxLives, Wealth.Get(WealthType.LIVES));
    }

    [Fact]
    public void PetsThatReachTheBottomWinACollectLevel()
    {
        LevelConfig level = Level(WinCondition.CollectTargetItems, 1, 100000, "Pg", "rb", "rg");
        level.TargetCandies.Add(new ItemCount { ItemKind = ItemKind.Harvest, Color = ColorKind.Random, Count = 1 });
        Play(level);
        Assert.False(logic.gameFinished);

        Tap(0, 2);
        Frames(60);
        Assert.NotNull(Object.FindObjectOfType<WinLevelPopup>());
    }

    [Fact]
    public void DestroyedAndShownItemsCountTowardsTheirTargets()
    {
        LevelConfig level = Level(WinCondition.DestroyTargetItems, 1, 100000, "rrg", "gbb");
        level.TargetCandies.Add(new ItemCount { ItemKind = ItemKind.Normal, Color = ColorKind.Red, Count = 2 });
        Play(level);
        Tap(0, 0);
        Assert.Equal(0, The.level.TargetCandies[0].Count);
        Assert.Equal(2, level.TargetCandies[0].Count);
        Assert.True(logic.gameFinished);

        Engine.Reset();
        level = Level(WinCondition.ShowTargetItems, 1, 100000, "rrg", "gbb");
        level.TargetCandies.Add(new ItemCount { ItemKind = ItemKind.Key, Color = ColorKind.Random, Count = 1 });
        level.ItemGenerator.Add(new ItemGeneratorConfig { ItemKind = ItemKind.Key, Count = 1 });
        Play(level);
        Assert.False(logic.gameFinished);
        Tap(0, 0);
        Assert.True(logic.gameFinished);
    }

    [Fact]
    public void ALevelIsLostWhenItsMovesOrTimeRunOutAndTheOfferIsDeclined()
    {
        LevelConfig level = Level(WinCondition.Scores, 1, 100000, "rrg", "gbb");
        Play(level);
        Tap(0, 0);
        Frames(120);
        PreLoseSpellPopup offer = Object.FindObjectOfType<PreLoseSpellPopup>();
        Assert.False(logic.gameFinished);
        GameScene.Press(offer.closeButton);
        Assert.True(logic.gameFinished);
        Assert.Equal("Out of moves", Object.FindObjectOfType<LiveLostPopup>().reasonLabel.text);

        Engine.Reset();
        level = Level(WinCondition.Scores, 0, 100000, "rrg", "gbb");
        level.TimeLimit = 2;
        Play(level);
        Frames(240);
        GameScene.Press(Object.FindObjectOfType<PreLoseSpellPopup>().closeButton);
        Assert.Equal("Out of time", Object.FindObjectOfType<LiveLostPopup>().reasonLabel.text);
    }
}
