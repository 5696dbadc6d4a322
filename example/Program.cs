/*
 * Plays one level without a person: up to five numbers from the arguments replace the defaults for
 * rows, columns, colours, moves and target, and the scene is loaded. The engine then steps at 1/30
 * second per frame, for at most 100000 frames. Each frame it starts the mission and turns on the
 * bot, reports each new move, declines booster offers, and stops on a win or loss popup. It
 * returns 0 when the level ends and 1 when the frames run out.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Plays a level to its end with the bot: dotnet run --project example [rows columns colours moves
/// target].
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int[] values = { 9, 9, 5, 20, 3000 };
        // Missing arguments keep their defaults and any past the fifth are ignored, so "7 8" gives
        // 7 rows and 8 columns; int.Parse throws on text that is not a number.
        for (int i = 0; i < args.Length && i < values.Length; i++)
        {
            values[i] = int.Parse(args[i]);
        }
        Console.WriteLine("Level: {0} rows, {1} columns, {2} colours, {3} moves, target {4}", values[0], values[1], values[2], values[3], values[4]);
        GameLogic logic = GameScene.Load(GameScene.Level(values[0], values[1], values[2], values[3], values[4]));

        int moves = 0;
        // 100000 frames at 1/30 second is about 55 minutes of game time.
        for (int frame = 0; frame < 100000; frame++)
        {
            Engine.Frame(1f / 30f);
            MissionPopup mission = Object.FindObjectOfType<MissionPopup>();
            if (mission != null)
            {
                GameScene.Press(mission.playButton);
                GlobalSetup.bot = true;
            }
            // logic.moves counts moves used, so the moves left are MoveLimit minus it.
            if (logic.moves != moves)
            {
                moves = logic.moves;
                Console.WriteLine("Move {0}: score {1}, moves left {2}", moves, logic.score, logic.MoveLimit - logic.moves);
            }
            foreach (IngamePopup offer in new IngamePopup[] { Object.FindObjectOfType<PreLoseSpellPopup>(), Object.FindObjectOfType<SpellPopup>() })
            {
                if (offer != null)
                {
                    Console.WriteLine("Declined the offer of {0}", offer.GetType().Name);
                    GameScene.Press(offer.closeButton);
                }
            }
            WinLevelPopup won = Object.FindObjectOfType<WinLevelPopup>();
            LiveLostPopup lost = Object.FindObjectOfType<LiveLostPopup>();
            if (won != null || lost != null)
            {
                Console.WriteLine(won != null ? "Won" : "Lost: " + lost.reasonLabel.text);
                Console.WriteLine("Score {0}, stars {1}, lives {2}", logic.score, ProgressLogic.GetStars(The.level), Wealth.Get(WealthType.LIVES));
                // Whichever popup ended the level is closed before returning.
                GameScene.Press((won != null ? (IngamePopup)won : lost).closeButton);
                return 0;
            }
        }
        Console.WriteLine("The level did not end");
        return 1;
    }
}
