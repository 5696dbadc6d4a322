/*
 * Presses booster buttons through GameScene and checks how each booster changes the level and the
 * stock that GlobalLogic keeps. Give puts one of each named kind in stock. Press clicks that
 * kind's button and runs one frame, so its effect can be read straight away. Some boosters act at
 * once, others stay armed until a tap or drag on the board, and some come from the lose offers or
 * are earned by burning pieces. GlobalSetup.bot is static, so the test that turns it on turns it
 * off again in a finally block.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BoosterTests : GameTest
{
    private static void Give(params SpellKind[] kinds)
    {
        foreach (SpellKind kind in kinds)
        {
            GlobalLogic.AddBoosterCount(kind, 1);
        }
    }

    private static void Press(SpellKind kind)
    {
        GameScene.Press(GameScene.Boosters[kind].GetComponent<UIButton>());
        Engine.Frame();
    }

    [Fact]
    public void AButtonPressCastsItsBoosterAndUsesItUp()
    {
        Give(SpellKind.AddMoves, SpellKind.AddTime, SpellKind.TimeFreeze);
        LevelConfig level = Level(WinCondition.Scores, 5, 100000, "rrg", "gbb");
        level.TimeLimit = 20;
        Play(level);

        Press(SpellKind.AddMoves);
        Press(SpellKind.AddTime);
        // AddMoves raises the limit of 5 by 10, and AddTime raises the limit of 20 by 30.
        Assert.Equal(15, (int)logic.MoveLimit);
        Assert.Equal(50, (int)logic.TimeLimit);
        Assert.Equal("0", GameScene.Boosters[SpellKind.AddMoves].countLabel.text);
        // With none left in stock, a second press leaves the move limit at 15.
        Press(SpellKind.AddMoves);
        Assert.Equal(15, (int)logic.MoveLimit);

        float passed = logic.passedTime;
        Press(SpellKind.TimeFreeze);
        Frames(60);
        // Over 60 frames of the freeze, the clock is expected to gain only half a second, compared
        // to one decimal place.
        Assert.Equal(0.5f, logic.passedTime - passed, 1);
        Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.TimeFreeze));
    }

    [Fact]
    public void TouchBoostersStayArmedUntilATapOnTheBoardUsesThem()
    {
        Give(SpellKind.Killer, SpellKind.AirBalloon);
        string[] map = new string[12];
        for (int y = 0; y < map.Length; y++)
        {
            // Row 0 holds a red balloon at (1,0) and a blue one at (2,0). Even rows end in a red
            // balloon and odd rows in a red block, and the twelve rows reach past
            // logic.maxVisibleRow.
            map[y] = y == 0 ? "gAag" : y % 2 == 0 ? "rbgA" : "bgbr";
        }
        Play(Level(WinCondition.Scores, 5, 100000, map));
        BoosterButton killer = GameScene.Boosters[SpellKind.Killer];

        Press(SpellKind.Killer);
        Assert.True(killer.armedMarker.activeSelf);
        // A tap on (0,11) is expected to leave the Killer armed; only the tap on the piece at row
        // maxVisibleRow uses it.
        GameScene.Tap(logic.GetCell(0, 11).candy);
        Assert.True(killer.armedMarker.activeSelf);
        CandyObject target = Piece(0, logic.maxVisibleRow);
        GameScene.Tap(target);
        Frames(90);
        Assert.True(target == null);
        Assert.False(killer.armedMarker.activeSelf);
        Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.Killer));

        CandyObject red = Piece(1, 0);
        CandyObject blue = Piece(2, 0);
        CandyObject block = Piece(3, 1);
        Press(SpellKind.AirBalloon);
        // Aimed at the red block at (3,1), the balloon booster is expected to take the red balloon
        // and the block but spare the blue balloon.
        Tap(3, 1);
        Assert.True(red == null);
        Assert.True(block == null);
        Assert.False(blue == null);
        Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.AirBalloon));
    }

    [Fact]
    public void CageAndKeyBoostersAreCancelledWithNothingToActOn()
    {
        Give(SpellKind.MeshMaster, SpellKind.Key);
        Play(Level(WinCondition.Scores, 5, 100000, "rrg", "gbb"));
        // This board has no cage and no lock, so both presses should be cancelled, leaving the
        // stock at 1 and the Key button unarmed.
        Press(SpellKind.MeshMaster);
        Press(SpellKind.Key);
        Assert.Equal(1, GlobalLogic.GetBoosterCount(SpellKind.MeshMaster));
        Assert.Equal(1, GlobalLogic.GetBoosterCount(SpellKind.Key));
        Assert.False(GameScene.Boosters[SpellKind.Key].armedMarker.activeSelf);

        Engine.Reset();
        // This board puts a caged green at (1,0) and a lock at (2,1) for the two boosters to act
        // on.
        Play(Level(WinCondition.Scores, 5, 100000, "rcg", "gbL"));
        Press(SpellKind.MeshMaster);
        Press(SpellKind.Key);
        Frames(90);
        Assert.False(Piece(1, 0).cage);
        Assert.Null(Object.FindObjectOfType<Lock>());
        Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.MeshMaster) + GlobalLogic.GetBoosterCount(SpellKind.Key));
    }

    [Fact]
    public void RocketsAreAimedWithThePointerAndTakenBackOffTheBoard()
    {
        Give(SpellKind.Rocket, SpellKind.CrossRocket);
        Play(Level(WinCondition.Scores, 5, 100000, "rgbr", "gbrg", "brgb"));
        Press(SpellKind.Rocket);
        // A drag ending three units left of the board takes the rocket back: no Rocket remains and
        // the stock is unchanged.
        Drag(At(0, 2), At(0, 2) + new Vector3(-3, 0));
        Assert.Equal(1, GlobalLogic.GetBoosterCount(SpellKind.Rocket));
        Assert.Null(Object.FindObjectOfType<Rocket>());

        CandyObject[] column = { Piece(2, 0), Piece(2, 1), Piece(2, 2) };
        Press(SpellKind.Rocket);
        // Aimed at (2,2), the rocket clears the whole of column 2.
        Drag(At(0, 2), At(2, 2));
        Assert.All(column, piece => Assert.True(piece == null));
        Assert.Equal(0, GlobalLogic.GetBoosterCount(SpellKind.Rocket));

        CandyObject[] cross = { Piece(0, 1), Piece(3, 1), Piece(1, 0), Piece(1, 2) };
        CandyObject corner = Piece(3, 2);
        Press(SpellKind.CrossRocket);
        // Dropped on (1,1), the cross rocket clears the end cells of row 1 and column 1 but leaves
        // the corner at (3,2).
        Drag(At(0, 2), At(1, 1));
        Assert.All(cross, piece => Assert.True(piece == null));
        Assert.False(corner == null);
    }

    [Fact]
    public void DestroyedPiecesEarnTheRefillBoosterWhichTheBotSpends()
    {
        string[] board = { "gggrrr", "rrrrrr", "rrrrrr", "rrrrrr", "rrrrrr", "rrrbgb" };
        Play(Level(WinCondition.Scores, 20, 100000, board));
        Tap(0, 0);
        // The three greens of row 0 fill 3 of the StarPerRefillSpell pieces that the refill
        // booster needs, compared to two decimals.
        Assert.Equal(3f / ScoresSetup.StarPerRefillSpell, GameScene.Boosters[ScoresSetup.RefillSpell].progress.value, 2);

        // Burning the large red group fills the bar and puts one refill booster in stock.
        Tap(3, 0);
        Assert.Equal(1, GlobalLogic.GetBoosterCount(ScoresSetup.RefillSpell));
        Assert.Equal("1", GameScene.Boosters[ScoresSetup.RefillSpell].countLabel.text);
        // With the bot on, the earned booster is expected to be spent within 30 frames.
        GlobalSetup.bot = true;
        try
        {
            Frames(30);
            Assert.Equal(0, GlobalLogic.GetBoosterCount(ScoresSetup.RefillSpell));

            // Earned on the last move, it does not keep the bot's level from ending.
            Engine.Reset();
            GlobalSetup.bot = false;
            // With two moves, the two taps use both before the bot starts, so the lose offer must
            // still appear.
            Play(Level(WinCondition.Scores, 2, 100000, board));
            Tap(0, 0);
            Tap(3, 0);
            GlobalSetup.bot = true;
            Frames(120);
            Assert.NotNull(Object.FindObjectOfType<PreLoseSpellPopup>());
        }
        finally
        {
            GlobalSetup.bot = false;
        }
    }

    [Fact]
    public void TheLoseOffersCastTheBoosterThePlayerTakes()
    {
        Give(SpellKind.AddMoves);
        Play(Level(WinCondition.Scores, 1, 100000, "rrg", "gbb"));
        Tap(0, 0);
        Frames(120);
        GameScene.Press(Object.FindObjectOfType<SpellPopup>().useButton);
        Frames(120);
        // Using the offered AddMoves after the only move raises the limit from 1 to 11, and play
        // goes on.
        Assert.Equal(11, (int)logic.MoveLimit);
        Assert.False(logic.gameFinished);

        Engine.Reset();
        LevelConfig level = Level(WinCondition.Scores, 0, 100000, "rrg", "gbb");
        // With no move limit and one second of time, the time runs out within 150 frames. Taking
        // the paid offer adds 30 seconds and costs PreLoseSpellPopup.Price rubies from the
        // starting amount.
        level.TimeLimit = 1;
        Play(level);
        Frames(150);
        GameScene.Press(Object.FindObjectOfType<PreLoseSpellPopup>().takeButton);
        Assert.Equal(31, (int)logic.TimeLimit);
        Assert.False(logic.gameFinished);
        Assert.Equal(The.rubySetup.StartingRubies() - PreLoseSpellPopup.Price, Wealth.Get(WealthType.RUBIES));
    }
}
