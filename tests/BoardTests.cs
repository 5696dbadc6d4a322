/*
 * Plays small levels drawn as text through GameTest's Level, Play, Tap and Frames helpers, then
 * checks the board, score, moves and popups. Each test relies on Play waiting until the game has
 * started and on Tap's 90 frames being enough for burns, falls and refills to settle. Where a
 * check must catch something part-way, the test calls GameScene.Tap and counts the frames itself.
 * Tests that play two levels call Engine.Reset between them, so the second level starts on an
 * empty scene.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BoardTests : GameTest
{
    [Fact]
    public void SpecialPiecesDoWhatTheirKindSays()
    {
        // Piece(x, y) reads character x of row string y. Here the obstacle O is at (0,0), the bomb
        // R at (1,0), the caged c at (1,1), the static obstacle S at (0,1), pet boxes X at (0,2)
        // and (1,2), the key at (3,2) and the lock at (3,3).
        Play(Level(WinCondition.Scores, 20, 100000,
            "ORrb",
            "Scgb",
            "XXgK",
            "gbbL"));
        // The map places a key and a lock, yet neither component is expected once play has begun.
        Assert.Null(Object.FindObjectOfType<Lock>());
        Assert.Null(Object.FindObjectOfType<Key>());

        CandyObject obstacle = Piece(0, 0);
        // Three child objects with rigidbodies stand in as the obstacle's shards, so the test can
        // see them detached before the obstacle itself goes.
        var shards = new GameObject[3];
        for (int i = 0; i < shards.Length; i++)
        {
            shards[i] = new GameObject("Shard");
            shards[i].AddComponent<Rigidbody>();
            shards[i].transform.parent = obstacle.transform;
        }
        CandyObject caged = Piece(1, 1);
        Assert.True(caged.cage);
        // This taps the red block beside the bomb. GameScene.Tap followed by only 30 frames lets
        // the check below catch the shards unparented while the obstacle still exists; Tap's 90
        // frames would go past that moment.
        GameScene.Tap(Piece(2, 0));
        Frames(30);
        Assert.All(shards, shard => Assert.Null(shard.transform.parent));
        Frames(60);
        // Unity's overloaded == reports a destroyed piece as null, which Assert.Null, testing the
        // reference itself, would not.
        Assert.True(obstacle == null);
        Assert.False(caged == null);
        // The caged block survives the blast but loses its cage, and the static obstacle stays at
        // (0,1).
        Assert.False(caged.cage);
        Assert.IsType<StaticObstacle>(Piece(0, 1));

        // Tapping a pet box is expected to leave a HarvestCandy on the board.
        Tap(0, 2);
        Assert.NotNull(Object.FindObjectOfType<HarvestCandy>());
    }

    [Fact]
    public void ABurnBreaksAnEmptyCageAndReleasesASpringWhichBreaksTheDiamondAbove()
    {
        // The diamond D is at (1,0), the empty cage E at (0,1) and the spring J at (1,2). The
        // tapped pair is the red blocks at (1,1) and (2,1), next to the cage.
        Play(Level(WinCondition.Scores, 20, 100000, "gDg", "Err", "bJb"));
        CandyObject[] broken = { Piece(0, 1), Piece(1, 2), Piece(1, 0) };
        Tap(1, 1);
        Assert.All(broken, piece => Assert.True(piece == null));
    }

    [Fact]
    public void ARocketSwaysWithinItsOffsets()
    {
        // The rocket is built outside any level, so only the Rocket component and its body run,
        // one Engine.Frame at a time.
        var rocket = new GameObject("Rocket").AddComponent<Rocket>();
        rocket.body = new GameObject("Body");
        var angles = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 30; i++)
        {
            Engine.Frame();
            Assert.InRange(rocket.body.transform.localPosition.x, -0.2f, 0.2f);
            float tilt = rocket.body.transform.localEulerAngles.z;
            // Euler angles come back between 0 and 360. A tilt of up to ten degrees either way
            // therefore reads as at most 10 or at least 350, and the extra 0.01 allows for float
            // rounding.
            Assert.True(tilt <= 10.01f || tilt >= 349.99f);
            angles.Add(tilt);
        }
        // More than 20 distinct tilts over 30 frames shows that the body keeps moving rather than
        // resting at one angle.
        Assert.True(angles.Count > 20);
    }

    [Fact]
    public void ATapBurnsAGroupOfTwoOrMoreAsOneMoveAndTheBoardRefills()
    {
        Play(Level(WinCondition.Scores, 20, 100000,
            "rrgb",
            "bgbg",
            "gbgb"));
        // The green at (2,0) has no green neighbour: (1,0) is red, and (3,0) and (2,1) are blue.
        // The tap should therefore cost no move and score nothing.
        Tap(2, 0);
        Assert.Equal(0, logic.moves);
        Assert.Equal(0, logic.score);

        // The red pair at (0,0) and (1,0) burns as one move worth 40, and every cell must hold a
        // piece again once the board refills.
        Tap(0, 0);
        Assert.Equal(1, logic.moves);
        Assert.Equal(40, logic.score);
        foreach (Cell cell in logic.cells)
        {
            Assert.NotNull(cell.candy);
        }
    }

    [Fact]
    public void AGroupBurntWithinASecondOfTheLastMoveScoresWithTheMultiplier()
    {
        Play(Level(WinCondition.Scores, 20, 100000,
            "rrgb",
            "bgbg",
            "gbrr"));
        // The music's source goes, so the one found below plays the sounds.
        Object.FindObjectOfType<AudioSource>().gameObject.SetActive(false);
        // Only 30 frames pass before the next tap, keeping it within the second. The red pair at
        // (2,2) and (3,2) then scores its 40 doubled, for a total of 120.
        GameScene.Tap(Piece(0, 0));
        Frames(30);
        Assert.Equal(40, logic.score);
        Tap(2, 2);
        Assert.Equal(40 + 2 * 40, logic.score);
        Assert.Contains(Object.FindObjectOfType<AudioSource>().played, clip => clip.name == "LineBurn1");
    }

    [Fact]
    public void AWonCampaignLevelFiresItsUnusedMovesAndIsRecordedWithItsStars()
    {
        Play(Level(WinCondition.Scores, 3, 20, "rrg", "gbb"), GameKind.Campaign);
        // Starting a campaign level takes a life, and the win below gives it back.
        Assert.Equal(The.rubySetup.MaxLives - 1, Wealth.Get(WealthType.LIVES));

        Tap(0, 0);
        // One of three moves is used, so the 300 frames let the two unused moves fire. Each adds
        // at least SugarChashMove to the tap's 40, and moves reaches the limit of 3.
        Frames(300);
        Assert.Equal(3, logic.moves);
        Assert.True(logic.score >= 40 + 2 * ScoresSetup.SugarChashMove);
        Assert.NotNull(Object.FindObjectOfType<WinLevelPopup>());
        Assert.True(ProgressLogic.IsLevelCompleted(The.level));
        // Scoring well past the target of 20 is expected to earn all three stars.
        Assert.Equal(3, ProgressLogic.GetStars(The.level));
        Assert.Equal(The.rubySetup.MaxLives, Wealth.Get(WealthType.LIVES));
    }

    [Fact]
    public void PetsThatReachTheBottomWinACollectLevel()
    {
        // The pet starts at (0,0) above the reds at (0,1) and (0,2). Burning that pair leaves
        // nothing under it, so it reaches the bottom and meets the single Harvest target.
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
        // The game counts down the targets in The.level, while the LevelConfig built here keeps
        // its count of 2.
        Assert.Equal(0, The.level.TargetCandies[0].Count);
        Assert.Equal(2, level.TargetCandies[0].Count);
        Assert.True(logic.gameFinished);

        Engine.Reset();
        level = Level(WinCondition.ShowTargetItems, 1, 100000, "rrg", "gbb");
        level.TargetCandies.Add(new ItemCount { ItemKind = ItemKind.Key, Color = ColorKind.Random, Count = 1 });
        // The generator is expected to show a key once the tap is made, which meets the
        // ShowTargetItems target.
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
        // With the only move used, the 120 frames bring up the paid offer, and the level ends only
        // once the offer is declined.
        Frames(120);
        PreLoseSpellPopup offer = Object.FindObjectOfType<PreLoseSpellPopup>();
        Assert.False(logic.gameFinished);
        GameScene.Press(offer.closeButton);
        Assert.True(logic.gameFinished);
        Assert.Equal("Out of moves", Object.FindObjectOfType<LiveLostPopup>().reasonLabel.text);

        Engine.Reset();
        level = Level(WinCondition.Scores, 0, 100000, "rrg", "gbb");
        // With a move limit of 0, only the two-second time limit can end this level; after Play's
        // frames the timer label is expected to read 1.
        level.TimeLimit = 2;
        Play(level);
        Assert.Equal("1", GameGuiJelly.instance.timePanel.label.text);
        Frames(240);
        GameScene.Press(Object.FindObjectOfType<PreLoseSpellPopup>().closeButton);
        Assert.Equal("Out of time", Object.FindObjectOfType<LiveLostPopup>().reasonLabel.text);
    }

    [Fact]
    public void BombsSetOffWhenTheMovesRunOutCanStillWinTheLevel()
    {
        // The tap scores 40, one short of the target of 41. The red bomb at (3,1), set off when
        // the single move is spent, must add enough to win without the lose offer appearing.
        Play(Level(WinCondition.Scores, 1, 41, "rrgb", "gbgR"));
        Tap(0, 0);
        Frames(120);
        Assert.True(logic.score > 40);
        Assert.NotNull(Object.FindObjectOfType<WinLevelPopup>());
        Assert.Null(Object.FindObjectOfType<PreLoseSpellPopup>());
    }
}
