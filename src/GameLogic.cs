/*
 * Runs one level of a falling-candy board game, from building the board in Awake and Start to the
 * win or lose popup. Every frame Update refills and drops candies, scrolls the visible window of
 * rows, advances the clock, and, once the board is still, runs post-move processing, hints, and
 * win and lose checks. Much of the coordination runs through counters that must be raised and
 * lowered in pairs: locked (Lock/Unlock), inputIsBlocked (BlockInput/UnblockInput), lockedFall and
 * timerLock. A player move goes through MakeMove, which arms AfterMove for the next settled frame,
 * and boosters go through CastBooster, which either applies the effect at once or installs a
 * CustomTouch callback or an aiming coroutine. Losing passes through CheckLoseCoroutine, PreLose
 * and MayLose, which offer a booster popup before Lose is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using BitStrap;
using Bolt;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// One of the two main classes.
/// Handles everything what is happening on board
/// played during the gameplay.
/// </summary>
public class GameLogic : GameLogicAbstract
{
    /// <summary>
    /// Height of the scrolling window in rows. Taller levels scroll, and GetMaxPossibleTopRow
    /// returns numberOfRows minus this value.
    /// </summary>
    public const int MaxVerticalVisibleRows = 9;

    public bool forceProd;

    private static ProjectConfig config;
    /// <summary>
    /// BlockInput replaces this with a new one-second Timer each time it is called.
    /// CheckLoseCoroutine only decides a loss after it has ended, so a decision comes at least a
    /// second after the last input block.
    /// </summary>
    private Timer checkLoseTimer = new Timer();

    /// <summary>
    /// Returned by CanPopupsPauseGame. LevelComplete and Lose set it to false when the level ends.
    /// </summary>
    private bool canPopupsPauseGame = true;
    /// <summary>
    /// Spell whose callback is currently in CustomTouch. SetCustomTouchCallback reads it to switch
    /// off that booster's button when the callback is replaced.
    /// </summary>
    private SpellKind customTouchSpell;

    /// <summary>
    /// While this is not null, a booster is waiting for a cell tap. CastBooster refuses a second
    /// booster and ShowHint shows no hint until it is cleared.
    /// </summary>
    public Func<Cell, bool> CustomTouch;
    /// <summary>
    /// Candies currently animated as the hint. CancelHint replaces the list rather than clearing
    /// it.
    /// </summary>
    private List<CandyObject> hint = new List<CandyObject>();


    /// <summary>
    /// Progress toward a free refill booster. AddRocketStars adds one star per destroyed candy and
    /// grants the booster once the total exceeds ScoresSetup.StarPerRefillSpell.
    /// </summary>
    internal int rocketStars;

    /// <summary>
    /// Rocket object shown while the player aims. RocketCoroutine flies it if it is set and then
    /// sets this to null.
    /// </summary>
    private GameObject selectedRocket;
    /// <summary>
    /// Scales how fast passedTime grows in Update. The TimeFreeze booster sets it to 0.5, so a
    /// 60-second limit then lasts 120 real seconds.
    /// </summary>
    private float timerScale = 1f;

    /// <summary>
    /// Column picked during rocket aiming. CheckCrossRocketLaunch also sets rocketRow.
    /// </summary>
    private int rocketColumn;

    public Transform Board;
    public Transform CandiesHolder; // parent of the candies

    public Transform TopBorder; // The board's border which is on top of the viewport
    public Transform BottomBorder; // The board's border which is on bottom of the viewport
    public Transform BottomFloor;

    public List<PrefabConfig> prefabConfig;

    /// <summary>
    /// Remaining jelly, chocolate and moving-jelly counts, read through the TotalNo properties. The
    /// DestroyAll win conditions are met when the matching count is zero or below.
    /// </summary>
    internal pint totalNoOfJellies;

    internal pint totalNoOfChocolate;

    internal pint totalNoOfMovingJellies;

    /// <summary>
    /// Indexed [row, column], that is [y, x]. GetCell takes (x, y) and swaps the order after a
    /// bounds check.
    /// </summary>
    internal Cell[,] cells;
    /// <summary>
    /// Set in Awake when the game kind does not load a real level. The level then starts without
    /// the mission popup.
    /// </summary>
    internal bool dev;

    internal int ScoreMult;
    /// <summary>
    /// MakeMove sets this to false. The first later Update frame where the board is ready, unlocked
    /// and not blocked sets it back to true and runs AfterMove, so AfterMove runs once per move.
    /// </summary>
    private bool afterMoveCalled = true;
    /// <summary>
    /// Goal counters for the target-item win conditions. A goal is met when every Count is zero or
    /// below. Start replaces negative counts with the number of matching candies on the starting
    /// board.
    /// </summary>
    private List<ItemCount> TargetCandies;

    /// <summary>
    /// Set once a hint has been computed for the current still board. ResetHintTimer clears it so
    /// CheckHint computes again.
    /// </summary>
    private bool hintShowed;

    /// <summary>
    /// Nesting counter. Input is blocked while it is above zero, so every BlockInput needs one
    /// matching UnblockInput.
    /// </summary>
    internal int inputIsBlocked;
    /// <summary>
    /// Fall is skipped while this is above zero. Rockets and the win sequence hold it so candies do
    /// not drop under a flying rocket.
    /// </summary>
    private int lockedFall;

    /// <summary>
    /// Half-size of the square hit by the Killer booster. ActivateKiller covers offsets from
    /// -(radius-1) to radius-1, so radius 1 hits only the tapped cell and radius 2 hits a 3x3
    /// block.
    /// </summary>
    private int killerRadius;

    /// <summary>
    /// Toggled with the F12 cheat. While it is set, win and lose checks are skipped and ProcessAI
    /// plays the best moves.
    /// </summary>
    private bool CheatsAi;
    /// <summary>
    /// Offsets to the left, right, lower-index and higher-index neighbours. Fields that are not set
    /// stay 0.
    /// </summary>
    public static XY[] Neighbours4 = new XY[]
    {
        new XY { x = -1 },
        new XY { x = 1 },
        new XY { y = -1 },
        new XY { y = 1 }
    };

    /// <summary>
    /// The four direct offsets of Neighbours4 followed by the four diagonals.
    /// </summary>
    public static XY[] Neighbours8 = new XY[]
    {
        new XY { x = -1 },
        new XY { x = 1 },
        new XY { y = -1 },
        new XY { y = 1 },
        new XY { x = -1, y = -1 },
        new XY { x = 1, y = 1 },
        new XY { x = 1, y = -1 },
        new XY { x = -1, y = 1 }
    };

    /// <summary>
    /// Counts every AddNewCandy call, scheduled items included. AddNewCandy compares it with each
    /// generator config's Interval to pace special items.
    /// </summary>
    private int generated;

    /// <summary>
    /// Frame of the last AddScore call. AddScore uses it to detect several calls in the same frame.
    /// </summary>
    private int lastScoreMultIncreaseFrame;

    /// <summary>
    /// Count of Lock calls not yet matched by Unlock. IsUnlocked is true only at zero, and Update
    /// skips scrolling, post-move work and win checks while it is above zero.
    /// </summary>
    private int locked;

    /// <summary>
    /// passedTime does not advance while this is above zero. ShiftLevel holds it while the board
    /// scrolls.
    /// </summary>
    private int timerLock;
    /// <summary>
    /// Keeps a second CheckLoseCoroutine from running while one is active. The lose callbacks clear
    /// it when the loss is avoided.
    /// </summary>
    private bool checkLoseStarted;

    /// <summary>
    /// Last jelly count that was pushed to the GUI. Update resyncs the GUI only when the count
    /// changes; totalNoOfChocolatePrev works the same way.
    /// </summary>
    private int totalNoOfJelliesPrev;

    private int totalNoOfChocolatePrev;

    /// <summary>
    /// Starting position of CandiesHolder. ShiftLevel moves toward this plus followRow times
    /// Cell.height.
    /// </summary>
    private Vector3 originalCandiesHolderPosition;
    /// <summary>
    /// First visible row. CalculateBounds takes the maximum of the old and new values, so the
    /// window only moves toward higher rows.
    /// </summary>
    internal int minVisibleRow;
    /// <summary>
    /// Last visible row: minVisibleRow + 8, but never past the last board row.
    /// </summary>
    internal int maxVisibleRow;
    /// <summary>
    /// Middle of the visible window, computed with integer division. ShiftLevel scrolls the board
    /// toward it.
    /// </summary>
    private int followRow;

    /// <summary>
    /// One queue per column of items the column's generator cell must produce before it produces
    /// regular candies. ScheduleGenerator adds items and AddNewCandy takes them from the front.
    /// </summary>
    private List<ItemCount>[] scheduledGenerator;
    /// <summary>
    /// Candies to Activate in the next KillNeighbours call. Being a set, each candy runs at most
    /// once per batch.
    /// </summary>
    private HashSet<CandyObject> scheduledActivations = new HashSet<CandyObject>();
    /// <summary>
    /// Cells next to killed candies. A cell next to two killed candies is stored once, so it gets a
    /// single OnNeighbourKilled per batch.
    /// </summary>
    private HashSet<Cell> killedNeighbours = new HashSet<Cell>();
    /// <summary>
    /// Cells passed to AddToBurned. KillNeighbours skips them for both deferred actions and then
    /// clears this set.
    /// </summary>
    private HashSet<Cell> burned = new HashSet<Cell>();
    /// <summary>
    /// Count of boosters used in this level. LevelComplete passes it to LevelStat.
    /// </summary>
    private int usedBoosters;
    /// <summary>
    /// True while the pointer is over a valid cell during aiming. A launch happens only if it is
    /// still true when the button is released.
    /// </summary>
    private bool rocketReady;
    /// <summary>
    /// Number of rocket coroutines in flight. ShowHint and the no-moves loss wait while it is above
    /// zero, and WinCoroutine waits for it to drop to zero.
    /// </summary>
    private int rocketLaunched;

    /// <summary>
    /// The setter stores negative values and logs an error. The get returns the pint field as an
    /// int; the two properties below work the same way.
    /// </summary>
    internal int TotalNoOfChocolate
    {
        get
        {
            return totalNoOfChocolate;
        }
        set
        {
            totalNoOfChocolate = value;
            if (totalNoOfChocolate < 0)
                UnityEngine.Debug.LogError("totalNoOfChocolate < 0");
        }
    }

    internal int TotalNoOfJellies
    {
        get
        {
            return totalNoOfJellies;
        }
        set
        {
            totalNoOfJellies = value;
            if (totalNoOfJellies < 0)
                UnityEngine.Debug.LogError("totalNoOfJellies < 0");
        }
    }

    internal int TotalNoOfMovingJellies
    {
        get
        {
            return totalNoOfMovingJellies;
        }
        set
        {
            totalNoOfMovingJellies = value;
            if (totalNoOfMovingJellies < 0)
                UnityEngine.Debug.LogError("totalNoOfMovingJellies < 0");
        }
    }

    /// <summary>
    /// Called on Awake.
    /// Initializes the level:
    /// select and clone random level
    /// from the level bank.
    /// </summary>
    private void Awake()
    {
        GlobalSetup.CheckProjectSettings();
        score = 0;
        moves = 0;
        totalNoOfJellies = 0;
        totalNoOfChocolate = 0;
        totalNoOfMovingJellies = 0;
        // Every following step reads The.level, so it must be set before them.
        The.gameLogicAbstract = this;
        PrefabLibrary.Add(prefabConfig);

        Music.Play(MusicTrackKind.InGame);

        LevelConfig level = null;
        // Campaign, editor and random-server games play The.nextLevel. Any other kind runs as a
        // development session on DevLevel, with integration callbacks replaced by empty ones and a
        // default progress save.
        if (The.gameKind == GameKind.Campaign || The.gameKind == GameKind.Editor ||
            The.gameKind == GameKind.RandomServerLevel)
        {
            level = The.nextLevel;
            Debug.Log("Loaded level " + level.Campaign + " " + level.Index);
        }
        else
        {
            dev = true;
            level = DevLevel;
            // A fixed seed makes the random starting fill the same on every development run.
            UnityEngine.Random.seed = 0;
            IntegrationCallbacks.OnProgressReady = () => { };
            IntegrationCallbacks.OnLoginFailed = _ => { };
            IntegrationCallbacks.OnConnectionFailed = _ => { };
            IntegrationCallbacks.OnLoadFromBackup = () => { };
            IntegrationCallbacks.OnFriendsReceived = () => { };
            IntegrationCallbacks.OnPaymentSystemInit = () => { };
            The.progress = Progress.CreateDefaultSave();
        }

        IntegrationCallbacks.UpdateBoosterButton = BoosterButton.UpdateBoosterButton;
        Integration.Init();
        GlobalLogic.ClearTempBoosters();

        // Stored before anything moves the holder, because ShiftLevel computes every scroll target
        // from this position.
        originalCandiesHolderPosition = CandiesHolder.transform.localPosition;
        // Work is done on a copy of the level prefab, so changes such as gen.Generated++ in
        // AddNewCandy affect the copy rather than the prefab.
        The.levelAbstract = (Instantiate(level.gameObject) as GameObject).GetComponent<LevelConfig>();
        The.level.Check();
        Debug.Log(The.level);
        // Both limits are adjusted by the dynamic-difficulty rule before the bot multiplier below
        // is applied.
        MoveLimit = GlobalLogic.GetLimitUsingDynamicDifficulty(The.level, The.level.MoveLimit);
        TimeLimit = GlobalLogic.GetLimitUsingDynamicDifficulty(The.level, The.level.TimeLimit);
        if (GlobalSetup.bot)
        {
            // The bot gets 100 times the moves and time, so automated runs seldom end by a limit.
            MoveLimit *= 100;
            TimeLimit *= 100;
        }

        TargetCandies = new List<ItemCount>(The.level.TargetCandies);
        BoosterButton.UpdateAllButtons();
    }

    /// <summary>
    ///     Fills initial candies on board.
    /// </summary>
    private void Start()
    {
        GameGuiJelly.instance.timePanel.SetLimit((int)TimeLimit.GetValue());
        GameGuiJelly.instance.movesPanel.SetLimit(MoveLimit);
        ZenmerexHelper.SendAppScreenHit("level_" + The.level.Campaign + "_" + The.level.Index);
        // A life is spent when the level starts, unless the account is premium.
        if (!Wealth.IsPremiumAccount()) Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);

        ResetScoreMult();
        GameGuiJelly.instance.SetWinCondition(The.level.WinCondition);
        cells = new Cell[The.level.numberOfRows, The.level.numberOfColumns];

        // fill cell structures
        for (var column = 0; column < The.level.numberOfColumns; column++)
            for (var row = 0; row < The.level.numberOfRows; row++)
                cells[row, column] = new Cell(column, row);

        // fill generators with start items
        for (var column = 0; column < The.level.numberOfColumns; column++)
        for (var row = 0; row < The.level.numberOfRows; row++)
        {
            // For each column, rows are scanned from 0 upward. Unavailable passable cells are
            // skipped, and an unavailable cell that cannot be passed ends the column with no
            // generator. Otherwise the first available cell becomes the generator. Example: row 0
            // unavailable but passable and row 1 available gives a generator at row 1.
            var cell = cells[row, column];
            // skip non-available blocks
            if (!cell.cellConfig.isAvalable)
            {
                if (cell.cellConfig.isPassable) continue;
                break;
            }

            cell.IsGenerator = true;
            break;
        }

        // Links are filled only once every cell exists, because they point to other cells in the
        // grid.
        foreach (var cell in cells)
            cell.FillNeighbours();

        // The board must be filled before the goal counts below, since GetCandyCount counts
        // candies already on it.
        FillCandies();

        // generators
        scheduledGenerator = new List<ItemCount>[The.level.numberOfColumns];
        for (var i = 0; i < The.level.numberOfColumns; i++)
            scheduledGenerator[i] = new List<ItemCount>();

        // A negative goal count means the goal is all matching candies on the starting board.
        // Example: Count -1 with 12 fitting candies becomes 12.
        foreach (var itemCount in TargetCandies)
            if (itemCount.Count < 0)
                itemCount.Count = GetCandyCount(itemCount);


        // This block and the Lock below are released by StartGame. While they are held, Update
        // does no post-move, hint or win work.
        BlockInput(); // block input until level is fully loaded

        if (The.level.WinCondition == WinCondition.None)
            UnityEngine.Debug.LogError("No win condition");

        Lock();
        CalculateBounds();

        CandiesHolder.transform.localPosition = new Vector3(0, followRow, 0);

        // create field borders
        //    lower border Y pos:
        var bottomRowAnchor = Cell.GetTargetPosition(0, maxVisibleRow);
        var topRowAnchor = Cell.GetTargetPosition(0, minVisibleRow);

        // Each border sits a quarter unit beyond the first or last visible row, converted to
        // holder units by dividing by Cell.height.
        BottomBorder.localPosition = new Vector2(0, (bottomRowAnchor.y - 0.25f) / Cell.height);
        TopBorder.localPosition = new Vector2(0, (topRowAnchor.y + 0.25f) / Cell.height);
        BottomBorder.transform.parent = Board.transform;
        TopBorder.transform.parent = Board.transform;
        // floor
        BottomFloor.localPosition = new Vector2(0, Cell.GetTargetPosition(0, The.level.numberOfRows - 1).y);

        // Tall levels place the holder at an offset from GetMaxPossibleTopRow, so the ShiftLevel
        // started by StartGame scrolls the board into view.
        if (The.level.numberOfRows > MaxVerticalVisibleRows)
        {
            CandiesHolder.transform.localPosition = new Vector3(0, GetMaxPossibleTopRow() + 4 + 2 /* border width */);
        }
        else
        {
            // the level's height is smaller than the viewport's height
            BottomBorder.gameObject.SetActive(false);
            TopBorder.gameObject.SetActive(false);
            BottomFloor.gameObject.SetActive(false);
        }

        SyncRocketStars();

        // The first callback reports whether a position is an available cell. The second places
        // each corner prefab half a cell left and up from the cell position.
        GamePrefabs.instance.corners.FillCorners(The.level.numberOfColumns,The.level.numberOfRows, 
            (x, y) =>
            {
                var cell = GetCell(x, y);
                return cell != null && cell.cellConfig.isAvalable;
            }, (x, y, prefab) =>
            {
                AddChild(prefab, Cell.GetTargetPosition(x, y) + new Vector3(-0.5f, 0.5f));
            });
        // Development and editor sessions start at once. Other games show the mission popup after
        // a delay, and the popup calls StartGame when it closes.
        if (dev || The.gameKind == GameKind.Editor)
        {
            StartGame();
        }
        else
        {
            UIUtils.SetTimeout(() =>
            {
                MissionPopup.ShowPopup(The.level, StartGame);
            }, 1000, "MissionPopupShow");
        }
    }

    /// <summary>
    /// Highest value minVisibleRow may reach. Example: 15 rows gives 6. It is negative for levels
    /// shorter than 9 rows.
    /// </summary>
    public static int GetMaxPossibleTopRow()
    {
        return The.level.numberOfRows - MaxVerticalVisibleRows;
    }

    /// <summary>
    /// Counts the board candies that Fit the goal item. Start uses it to resolve negative goal
    /// counts.
    /// </summary>
    private int GetCandyCount(ItemCount itemCount)
    {
        var count = 0;
        foreach (var cell in cells)
            if (cell.candy != null && cell.candy.Fit(itemCount)) count++;

        return count;
    }

    /// <summary>
    /// Releases the Lock and input block taken in Start, restarts the clock, and begins scrolling
    /// to the first window.
    /// </summary>
    private void StartGame()
    {
        Unlock();
        gameStarted = true;
        passedTime = 0;
        UnblockInput();
        GameGuiJelly.instance.Sync();

        SoundUtils.PlaySound(SoundFxManager.instance.StartGame);

        StartCoroutine(ShiftLevel());
    }

    private void ResetScoreMult()
    {
        ScoreMult = 1;
    }

    /// <summary>
    ///     Fills all free cells with candies.
    /// </summary>
    private void FillCandies()
    {
        var rows = cells.GetLength(0);
        var cols = cells.GetLength(1);
        for (var row = 0; row < rows; ++row)
        for (var col = 0; col < cols; ++col)
        {
            var cell = cells[row, col];

            // fill free cells with random candies
            if (cell.CanFill())
            {
                ColorKind? color = null;
                // A zero startColor is passed as null, so FillCandy picks the colour itself.
                if (cell.cellConfig.startColor != 0) color = cell.cellConfig.startColor;

                // Errors are caught per cell, so one bad cell config is logged and the rest of the
                // board still fills.
                try
                {
                    cell.FillCandy(null, cell.cellConfig.startItem, color, true, cell.cellConfig);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError(ex);
                }
            }
        }

        ResetHintTimer();
    }

    /// <summary>
    /// Nesting counter for pausing the clock; it pairs with UnlockTimer, and IsTimerLocked is true
    /// while it is above zero.
    /// </summary>
    private void LockTimer()
    {
        timerLock++;
    }

    private void UnlockTimer()
    {
        timerLock--;
    }

    private bool IsTimerLocked()
    {
        return timerLock > 0;
    }

    /// <summary>
    ///     Gets the cell with specified coordinates.
    /// </summary>
    /// <returns>The cell.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public Cell GetCell(int x, int y)
    {
        // Returns null outside the board. Callers scanning neighbours or rocket paths rely on this
        // instead of checking bounds.
        if (x < 0 || x >= The.level.numberOfColumns || y < 0 || y >= The.level.numberOfRows) return null;

        return cells[y, x];
    }

    public void MakeMove()
    {
        // Deferred neighbour kills and activations from before this move are run first, so they
        // are not mixed with this move's batch.
        KillNeighbours();
        CancelInvoke("ResetScoreMult");
        // Update calls AfterMove once the board is still and unlocked again.
        afterMoveCalled = false;
        CancelHint();
        moves++;
        ResetHintTimer();

        // Every candy on the board gets its per-move update, not only the candies touched by the
        // move.
        foreach (var cell in cells)
            if (cell.candy != null)
                cell.candy.AfterMove();

        GameGuiJelly.instance.Sync();
    }

    public void CancelHint()
    {
        foreach (var candyObject in hint) candyObject.StopAnimating();

        // After the hint candies stop, all candies on the board stop animating as well.
        hint = new List<CandyObject>();

        // stop all hint animations
        foreach (var cell in cells)
            if (cell.candy != null)
                cell.candy.StopAnimating();
    }

    public void ResetHintTimer()
    {
        hintShowed = false;
    }

    private bool CanMove()
    {
        return CheatsAi || (gameStarted && !gameFinished);
    }

    /// <summary>
    /// Swaps the cells of two candies and points each cell at its new candy. Both links must be
    /// updated or a cell would keep the old candy.
    /// </summary>
    public void SpawnCandyTemp(CandyObject a, CandyObject b)
    {
        var cell = a.Cell;
        a.Cell = b.Cell;
        b.Cell = cell;
        a.Cell.candy = a;
        b.Cell.candy = b;
    }

    private void Update()
    {
        // Recomputed every frame, so the window follows the candies as they move.
        CalculateBounds();
        if (TotalNoOfJellies != totalNoOfJelliesPrev)
        {
            totalNoOfJelliesPrev = TotalNoOfJellies;
            GameGuiJelly.instance.Sync();
        }

        if (TotalNoOfChocolate != totalNoOfChocolatePrev)
        {
            totalNoOfChocolatePrev = TotalNoOfChocolate;
            GameGuiJelly.instance.Sync();
        }

        PintHelper.CheckHacking();
        
        if (!gameStarted) return;

        // The clock runs only during active play with no timer lock, popup, input block or moving
        // candy. Falling and scrolling therefore do not use up time.
        if (!gameFinished && gameStarted && !IsTimerLocked() && !IngamePopup.PopupsShown() && !IsInputLocked() && IsReady())

          passedTime += Time.deltaTime * timerScale;

        Cheats();
        if (!IsFallLocked()) Fall(); // fall only when all candies are in idle

        if (IsReady() && IsUnlocked())
        {
            // The coroutine runs up to its first yield inside StartCoroutine. If a scroll is
            // needed it has already called Lock, so the checks below are skipped this frame.
            StartCoroutine(ShiftLevel());

            if (!gameFinished && !IsInputLocked() && IsUnlocked())
            {
                if (!afterMoveCalled)
                {
                    afterMoveCalled = true;
                    AfterMove();
                }

                // Checked again because AfterMove may have started burns or falls.
                if (IsReady())
                {
                    CheckHint();

                    CheckWin();
                    CheckLoseTimeLimit();

                    // The bot plays through ShowHint on every still frame with no popup.
                    if (GlobalSetup.bot && !IngamePopup.PopupsShown()) ShowHint();
                }
            }
        }
    }
    private void AfterMove()
    {
        KillNeighbours();
        CheckBurn();
        // Win is checked before lose, so a last move that completes the goal wins instead of
        // running out of moves.
        CheckWin();
        if (!gameFinished)
        {
            CheckLose();

            ScheduleResetScoreMove();
            CheckHint();
        }
    }

    private void ScheduleResetScoreMove()
    {
        CancelInvoke("ResetScoreMult");
        // The multiplier returns to 1 one second after this call unless MakeMove cancels the reset
        // first.
        Invoke("ResetScoreMult", 1);
    }

    private void CheckHint()
    {
        if (!hintShowed)
        {
            // A hint is computed only when no chain is being built. Otherwise the flag stays
            // cleared and the check runs again next frame.
            if (Chain.IsEmpty())
            {
                hintShowed = true;
                ShowHint();
            }
            else
            {
                ResetHintTimer();
            }
        }
    }
    private void ShowHint()
    {
        CancelHint();
        CheckBurn();
        
        // The flag is reset on this early exit, so the next still frame tries again.
        if (!IsReady() || CustomTouch != null || rocketLaunched > 0 || gameFinished)
        {
            ResetHintTimer();
            return;
        }

        var hints = CalculateHints();

        // The bot spends a refill booster before it looks at hints.
        if (GlobalSetup.bot && !IsInputLocked() && !IngamePopup.PopupsShown() &&
            GlobalLogic.GetBoosterCount(ScoresSetup.RefillSpell) > 0)
        {
            ProcessAI(ScoresSetup.RefillSpell);
        }
        else if (hints.Count > 0)
        {
            // Developer builds show the highest-scoring chain; other builds show a random one.
            if (GlobalSetup.developer)
                hint = GetBestHint(hints);
            else
                hint = GetRandomHint(hints);

            UpdateHint();

            ProcessAI(hints);
        }
        else if (GlobalLogic.GetBoosterCount(ScoresSetup.RefillSpell) > 0)
        {
            // With no chain left on the board, the first booster found is suggested, refill before
            // cross rocket. With neither booster owned, no rocket in flight and the goal not met,
            // ForceShiftLevel runs.
            BoosterButton.AnimateBoosterButton(ScoresSetup.RefillSpell);
            ProcessAI(ScoresSetup.RefillSpell);
        }
        else if (GlobalLogic.GetBoosterCount(SpellKind.CrossRocket) > 0)
        {
            BoosterButton.AnimateBoosterButton(SpellKind.CrossRocket);
        }
        else if (!IsWinningState() && rocketLaunched == 0)
        {
            ForceShiftLevel();
        }
    }

    private void ForceShiftLevel()
    {
        // Nothing happens while another popup is shown; the next ShowHint call tries again.
        if (IngamePopup.PopupsShown())
            return;

        if (!IsWinningState())
        {
            // The popup offers a cross rocket. When it closes, the level is lost if no cross
            // rocket is owned and none is in flight; otherwise the hint flag is reset so ShowHint
            // runs again.
            PreLoseSpellPopup.ShowPopup(LostCondition.NoPossibleMoves, SpellKind.CrossRocket, true, () =>
            {
                if (GlobalLogic.GetBoosterCount(SpellKind.CrossRocket) == 0 && rocketLaunched == 0)
                {
                    Lose(LostCondition.NoPossibleMoves);
                }
                else
                {
                    ResetHintTimer();
                }
            });
            return;
        }
        
        // Clears the top visible row so the window can move. A harvest candy in that row ends the
        // level as lost instead.
        for (var column = 0; column < The.level.numberOfColumns; column++)
        {
            var candyObject = GetCell(column, minVisibleRow).candy;

            if (candyObject != null)
            {
                if (candyObject is HarvestCandy)
                {
                    Lose(LostCondition.HarvestDroped);
                    return;
                }

                candyObject.Kill(false);
            }
        }
    }

    private List<List<CandyObject>> CalculateHints()
    {
        var hints = new List<List<CandyObject>>();

        var rows = cells.GetLength(0);
        var cols = cells.GetLength(1);
        for (var row = 0; row < rows; ++row)
        for (var col = 0; col < cols; ++col)
        {
            var cell = cells[row, col];
            // Only visible cells are tried, so hints never point at candies outside the window.
            if (cell.candy == null || !cell.IsVisible()) continue;

            var chain = Chain.CalculateComponent(cell.candy);
            if (Chain.CanBurnChain(chain, cell.candy, out var score)) hints.Add(chain);
        }

        return hints;
    }

    private static List<CandyObject> GetRandomHint(List<List<CandyObject>> hints)
    {
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to Count-1
        // can be picked.
        var chain = hints[UnityEngine.Random.Range(0, hints.Count)];
        return chain;
    }

    private void UpdateHint()
    {
        foreach (var candyObject in hint)
        {
            candyObject.StopAnimating();
            // The animation is stopped first so it starts again from the beginning.
            candyObject.AnimateIn(2);
        }
    }

    private void Cheats()
    {
        GlobalLogic.Cheats();
        if (!GlobalSetup.cheats) return;

        // Keypad plus and minus scale game speed by 1.5, kept inside a small positive range.
        if (Utils.GetKeyDown(KeyCode.KeypadPlus))
            Utils.SetTimeScale(Mathf.Clamp(Time.timeScale * 1.5f, 0.011f, 99f));
        else if (Utils.GetKeyDown(KeyCode.KeypadMinus))
            Utils.SetTimeScale(Mathf.Clamp(Time.timeScale / 1.5f, 0.01f, 100f));

        // Holding left or right Shift slows or speeds the game, and releasing it restores 1. Each
        // check skips a time scale of about 0, so a paused game stays paused.
        if (Input.GetKeyDown(KeyCode.LeftShift) && Math.Abs(Time.timeScale) > 0.0001f)
            Utils.SetTimeScale(0.1f);
        if (Input.GetKeyDown(KeyCode.RightShift) && Math.Abs(Time.timeScale) > 0.0001f)
            Utils.SetTimeScale(10f);

        if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
            if (Math.Abs(Time.timeScale) > 0.0001f)
                Utils.SetTimeScale(1);

        // F2 logs the lock counters and every locked candy, to find out why the board is stuck.
        if (Input.GetKeyDown(KeyCode.F2))
        {
            Debug.Log("Locked count = " + locked);
            Debug.Log("Locked fall = " + lockedFall);
            Debug.Log("inputIsBlocked = " + inputIsBlocked);

            var rows = cells.GetLength(0);
            var cols = cells.GetLength(1);
            for (var row = 0; row < rows; ++row)
            for (var col = 0; col < cols; ++col)
            {
                var cell = cells[row, col];
                var candyObject = cell.candy;

                if (candyObject != null)
                {
                    if (candyObject.IsLocked()) Debug.Log("Locked " + candyObject);

                    if (candyObject.IsLockedSoft()) Debug.Log("Locked soft " + candyObject);
                }
            }
        }

        // F11 wins at once. The other F11 variant sets moves and time to their limits to force the
        // lose path.
        if (Utils.GetKeyDown(KeyCode.F11)) Win();

        if (Utils.GetKeyDown(KeyCode.F11, false, false, true))
        {
            moves = MoveLimit;
            passedTime = TimeLimit.GetValue();
            GameGuiJelly.instance.Sync();
        }

        // F12 toggles the AI and raises the move limit to one million.
        if (Utils.GetKeyDown(KeyCode.F12))
        {
            CheatsAi = !CheatsAi;
            MoveLimit = 1000000;
        }

        if (Utils.GetKeyDown(KeyCode.F8))
            Wealth.Add(WealthType.RUBIES, 1000, TransactionType.Cheats);
    }


    /// <summary>
    ///     Checks the win.
    /// </summary>
    /// <returns><c>true</c>, if win was checked, <c>false</c> otherwise.</returns>
    private bool CheckWin()
    {
        // No win while the AI cheat is on or PintHelper reports tampered values.
        if (!gameStarted) return false;
        if (gameFinished) return false;
        if (CheatsAi) return false;
        if (PintHelper.WasHacked) return false;

        var win = IsWinningState();
        if (win)
            Win();

        return win;
    }

    private bool IsWinningState()
    {
        var win = false;
        switch (The.level.WinCondition)
        {
            case WinCondition.None:
                break;
            case WinCondition.Scores:
                if (WinByScores())
                    win = true;
                break;
            // All three target-item conditions share one test: every goal counter is at zero or
            // below.
            case WinCondition.DestroyTargetItems:
            case WinCondition.CollectTargetItems:
            case WinCondition.ShowTargetItems:
                if (WinByEmptyTargetItems())
                    win = true;
                break;
            case WinCondition.DestroyAllMovingJelly:
                if (WinByDestroyAllMovingJelly())
                    win = true;
                break;
            case WinCondition.DestroyAllJelly:
                if (WinByDestroyAllJelly())
                    win = true;
                break;
            case WinCondition.DestroyAllChocolate:
                if (WinByDestroyAllChocolate()) win = true;
                break;
            default:
                // A win condition not listed here throws.
                throw new ArgumentOutOfRangeException();
        }

        return win;
    }

    private bool WinByEmptyTargetItems()
    {
        foreach (var itemCount in TargetCandies)
            if (itemCount.Count > 0)
                return false;

        return true;
    }

    private bool WinByDestroyAllChocolate()
    {
        return TotalNoOfChocolate <= 0;
    }

    private bool WinByDestroyAllJelly()
    {
        return TotalNoOfJellies <= 0;
    }

    private bool WinByDestroyAllMovingJelly()
    {
        return TotalNoOfMovingJellies <= 0;
    }

    private bool WinByScores()
    {
        // On a timed level, a score win is granted only when time runs out. Example: target 5000
        // with 6000 points and time left is not yet a win.
        return (!The.level.IsTimeLimit || IsGameEndedByTimeLimit()) && !(score < The.level.TargetScore);
    }

    private void Win()
    {
        // Guards against a second win, so WinCoroutine starts only once.
        if (gameFinished) return;
        gameFinished = true;
        StartCoroutine(WinCoroutine());
    }

    private IEnumerator WinCoroutine()
    {
        BlockInput();

        if (!GlobalSetup.bot)
        {
            // Each unused move becomes a rocket in batches of up to five. Example: 20 moves
            // allowed and 12 used gives batches of 5 and 3. MakeMove counts each rocket as a move,
            // which ends the loop.
            while (moves < MoveLimit)
            {
                var columns = new bool[The.level.numberOfColumns];

                var count = Mathf.Min(5, MoveLimit - moves);
                LockFall();
                for (var i = 0; i < count; i++)
                {
                    int col = 0;
                    // Up to 100 random draws look for a column not used in this batch. If all
                    // draws hit used columns, the last one is taken anyway, for example with five
                    // rockets and three columns.
                    for (var j = 0; j < 100; j++)
                    {
                        col = UnityEngine.Random.Range(0, The.level.numberOfColumns);
                        if (!columns[col]) break;
                    }

                    columns[col] = true;

                    SoundUtils.PlaySound(SoundFxManager.instance.MovesBonus);
                    StartCoroutine(RocketCoroutineWin(col, ScoresSetup.SugarChashMove));
                    MakeMove();
                    yield return new WaitForSeconds(0.15f);
                }

                // Falling stays locked until every rocket in the batch has finished. The board
                // then settles before the next batch.
                while (rocketLaunched > 0)
                    yield return null;

                UnlockFall();
                yield return null;
                while (IsTimerLocked() || !IsReady())
                    yield return null;
            }

            yield return new WaitForSeconds(1.0f);
        }


        LevelComplete();
    }

    private void LevelComplete()
    {
        if (The.gameKind == GameKind.Campaign)
        {
            var firstTimeCompleted = false;
            // firstTimeCompleted must be read before SetLevelCompleted, which marks the level as
            // completed.
            if (The.progress != null)
            {
                if (!ProgressLogic.IsLevelCompleted(The.level)) firstTimeCompleted = true;
                ProgressLogic.SetLevelCompleted(The.level.Campaign, The.level.Index, score);
                var stars = ProgressLogic.GetStars(The.level);
                // The ruby figures passed are the change since the level started and the current
                // total.
                LevelStat.CollectLevelStat(The.level.IndexTotal, score, stars,
                    "", true, !firstTimeCompleted, usedBoosters, startingRubies, Wealth.Get(WealthType.RUBIES) - startingRubies, Wealth.Get(WealthType.RUBIES));
            }

            GlobalLogic.ApplyReward(The.level, firstTimeCompleted);
        }

        SoundUtils.PlaySound(SoundFxManager.instance.WinGame);

        // Set before the win popup opens.
        canPopupsPauseGame = false;
        WinLevelPopup.ShowPopup(null);
    }

    private IEnumerator WaitForCrash()
    {
        // Each pass burns the first explodable candy found and waits for the board to settle. It
        // stops after a pass finds none, or after 1000 passes.
        for (var counter = 0; counter < 1000; counter++)
        {
            var any = false;

            var cells = The.gameLogic.cells;
            var rows = cells.GetLength(0);
            var cols = cells.GetLength(1);
            // The inner break leaves the column loop, and the !any test in the row condition then
            // leaves the row loop.
            for (var row = 0; row < rows && !any; ++row)
            for (var col = 0; col < cols; ++col)
            {
                var cell = cells[row, col];
                var candy = cell.candy;
                if (candy != null && candy.CanExplode())
                {
                    candy.BurnCoroutine();
                    any = true;
                    break;
                }
            }

            while (!IsReady())
                yield return null;

            if (!any)
                break;
        }
    }

    private void CheckLose()
    {
        if (!gameStarted) return;
        if (gameFinished) return;
        if (CheatsAi) return;

        // Moves or time have run out. The coroutine decides between a win, a booster offer and a
        // loss.
        if (IsGameEnded())
        {
            StartCoroutine(CheckLoseCoroutine());
        }
    }

    private bool CanPossiblyFallDown()
    {
        var rows = cells.GetLength(0);
        var cols = cells.GetLength(1);
        for (var row = 0; row < rows; ++row)
        for (var col = 0; col < cols; ++col)
        {
            var cell = cells[row, col];
            if (cell.candy != null && cell.candy.CanPossiblyFallDown()) return true;
        }

        return false;
    }
    private IEnumerator CheckLoseCoroutine()
    {
        // Only one copy runs at a time; the flag is cleared when the loss is avoided or the loop
        // ends.
        if (checkLoseStarted) yield break;

        checkLoseStarted = true;

        Debug.Log("CheckLoseCoroutine");
        // Blocking input also restarts the one-second lose timer, so nothing is decided until the
        // board has been still for that long.
        BlockInput();
        for (; IsGameEnded();)
        {
            // While any candy could still fall, the outcome can change, so each frame waits.
            if (CanPossiblyFallDown())
            {
                yield return null;
                continue;
            }

            // A win reached in the meantime ends the check at once.
            if (checkLoseTimer.IsEnded() && IsWinningState())
            {
                UnblockInput();
                yield break;
            }

            // While a refill booster is owned, the player can still use it, so no decision is
            // made. The bot is not waited for: it plays only while input is not blocked.
            if (GlobalLogic.GetBoosterCount(ScoresSetup.RefillSpell) > 0 && !GlobalSetup.bot)
            {
                yield return null;
                continue;
            }

            // Move limit is checked before time limit. Each branch releases input, lets pending
            // explosions finish in PreLose, and offers the matching booster through MayLose. The
            // level is lost only if the limit is still reached after every popup.
            if (checkLoseTimer.IsEnded())
            {
                if (IsWinningState())
                {
                    UnblockInput();
                    yield break;
                }

                if (IsGameEndedByMoveLimit())
                {
                    Debug.Log("IsGameEndedByMoveLimit");
                    UnblockInput();
                    PreLose(() =>
                    {
                        if (IsGameEndedByMoveLimit())
                            MayLose(LostCondition.MovesOut, SpellKind.AddMoves, () =>
                                {
                                    if (IsGameEndedByMoveLimit())
                                    {
                                        Lose(LostCondition.MovesOut);
                                    }
                                    else
                                    {
                                        // The loss was avoided, so a later CheckLose may start a
                                        // new check.
                                        checkLoseStarted = false;
                                    }
                                },
                                () =>
                                {
                                    checkLoseStarted = false;
                                });
                        else
                            checkLoseStarted = false;
                    });
                    yield break;
                }


                if (IsGameEndedByTimeLimit())
                {
                    UnblockInput();
                    Debug.Log("IsGameEndedByTimeLimit");
                    PreLose(() =>
                    {
                        if (IsGameEndedByTimeLimit())
                            MayLose(LostCondition.TimeOut, SpellKind.AddTime, () =>
                                {
                                    if (IsGameEndedByTimeLimit())
                                    {
                                        Lose(LostCondition.TimeOut);
                                    }
                                    else
                                    {
                                        checkLoseStarted = false;
                                    }
                                },
                                () =>
                                {
                                    checkLoseStarted = false;
                                });
                        else
                            checkLoseStarted = false;
                    });
                    yield break;
                }
            }

            // Neither limit decided yet; the check runs again a second later.
            yield return new WaitForSeconds(1.0f);
        }

        // The limits are no longer reached, for example after a booster added moves. Input is
        // released and a new check is allowed.
        UnblockInput();

        checkLoseStarted = false;
        Debug.Log("CheckLoseCoroutine fiish");
    }

    private void PreLose(Action onIfNotWin)
    {
        StartCoroutine(PreLoseCoroutine(onIfNotWin));
    }

    private IEnumerator PreLoseCoroutine(Action onIfNotWin)
    {
        // Explosions left on the board run with input blocked, since they may still reach the
        // goal.
        BlockInput();
        yield return StartCoroutine(WaitForCrash());
        UnblockInput();

        // The callback runs only if the board after the explosions is not a win.
        if (!CheckWin()) onIfNotWin();
    }

    private void MayLose(LostCondition cond, SpellKind spell, Action onNotBuyBooster, Action onBuyBooster)
    {
        // Held while the popup is open. Both popup endings call Unlock.
        Lock();
        // Used when the spell cannot be cast yet. If it can be cast after the popup closes, it is
        // cast and onBuyBooster runs; otherwise onNotBuyBooster runs.
        var onFinishUse = new Action(() =>
        {
            Unlock();
            if (GlobalLogic.CanCastNow(spell))
            {
                CastBooster(spell);
                onBuyBooster();
            }
            else
            {
                onNotBuyBooster();
            }
        });

        // Used when the spell can already be cast. After the popup closes, onNotBuyBooster runs if
        // a limit is still reached, otherwise onBuyBooster runs.
        var onFinishBuy = new Action(() =>
        {
            UnityEngine.Debug.LogError("onFinishUse Unlock on MayLose");
            Unlock();
            
            if (IsGameEnded())
            {
                onNotBuyBooster();
            }
            else
            {
                onBuyBooster();
            }
        });

        if (GlobalLogic.CanCastNow(spell))
        {
            SpellPopup.ShowPopup(spell, onFinishBuy);
        }
        else
        {
            Debug.Log("BuySpellPopup.ShowPopup");
            PreLoseSpellPopup.ShowPopup(cond, spell, false, onFinishUse);
        }
    }

    private bool IsGameEnded()
    {
        return IsGameEndedByMoveLimit() || IsGameEndedByTimeLimit();
    }
    
    private void CheckLoseTimeLimit()
    {
        if (!gameStarted) return;
        if (gameFinished) return;
        if (CheatsAi) return;

        // Called on every still frame. The checkLoseStarted guard inside the coroutine keeps this
        // from starting duplicate checks.
        if (IsGameEndedByTimeLimit())
            StartCoroutine(CheckLoseCoroutine());
    }

    private bool IsGameEndedByMoveLimit()
    {
        // Levels without a move limit never end by moves; the same holds for time below.
        return The.level.IsMoveLimit && moves >= MoveLimit;
    }

    private bool IsGameEndedByTimeLimit()
    {
        return The.level.IsTimeLimit && passedTime >= TimeLimit;
    }

    public override void Lose(LostCondition lostCondition, Action closeButtonAction = null)
    {
        // Only the first loss counts: later calls do not record another failure or open another
        // popup.
        if (gameFinished) return;

        gameFinished = true;
        canPopupsPauseGame = false;

        GlobalLogic.UpdateTimesFailed();
        SoundUtils.PlaySound(SoundFxManager.instance.LoseGame);
        
        LiveLostPopup.ShowPopup(lostCondition, closeButtonAction);
    }

    /// <summary>
    ///     Determines whether the board has moving candies.
    /// </summary>
    /// <returns><c>true</c> if no candy is moving or locked; otherwise, <c>false</c>.</returns>
    public bool IsReady()
    {
        // Empty cells do not count. The board is ready only when every candy is idle, cannot fall
        // and is not locked.
        foreach (var cell in cells)
        {
            var candyObject = cell.candy;
            if (candyObject != null)
                if (!candyObject.Ready || candyObject.CanFallDown() || candyObject.IsLocked())
                    return false;
        }

        return true;
    }

    /// <summary>
    ///     Determines whether the specified column has moving candies.
    /// </summary>
    /// <returns><c>true</c> if this instance is ready column the specified level column; otherwise, <c>false</c>.</returns>
    /// <param name="column">Column.</param>
    public bool IsReadyColumn(int column)
    {
        // Columns outside the board, and any column while the board is locked, count as not ready.
        if (column < 0 || column >= The.level.numberOfColumns || !IsUnlocked()) return false;

        for (var i = 0; i < The.level.numberOfRows; i++)
            if (cells[i, column].candy != null && !cells[i, column].candy.Ready)
                return false;

        return true;
    }

    private void CheckBurn()
    {
        foreach (var cell in cells)
            if (cell.candy != null)
                cell.candy.CheckBurn();
    }

    private void Fall()
    {
        // Step 1: in each column, the first generator found from row 0 spawns a candy when it is
        // empty and able to move. The break stops at that generator.
        for (var column = 0; column < The.level.numberOfColumns; column++)
            for (var row = 0; row < The.level.numberOfRows; row++)
            {
                var cell = cells[row, column];

                if (cell.IsGenerator)
                {
                    if (cell.candy == null && cell.CanMove())
                    {
                        AddNewCandy(cell);
                        SoundFxManager.instance.PlaySpawn();
                    }

                    break;
                }
            }

        // Set by the sideways pass below, which moves at most one stack per column each frame.
        var stopped = new bool[The.level.numberOfColumns];
        
        // Step 2 runs from the second-lowest row upward, so lower candies move before the candies
        // above them. The bottom row is skipped since nothing lies below it.
        for (var row = The.level.numberOfRows - 2; row >= 0; row--)
        for (var column = 0; column < The.level.numberOfColumns; column++)
        {
            if (stopped[column]) continue;

            var cell = cells[row, column];
            if (cell.candy == null || !cell.candy.CanFallDown()) continue;

            if (!cell.candy.IsUnlockedAndReadyOnProgress()) continue;
            if (cell.candy.CheckFallDown())
                continue;
        }

        // Step 3 looks for the lowest candy in each column that is ready, cannot fall and can move
        // left. If that candy is not unlocked and ready, the column is skipped for this frame.
        for (var column = 0; column < The.level.numberOfColumns; column++)
        for (var row = The.level.numberOfRows - 1; row >= 0; row--)
        {
            if (stopped[column]) continue;

            var cell = cells[row, column];
            if (cell.candy == null || !cell.candy.Ready || !cell.candy.CanMoveLeft(true) || cell.candy.CanFallDown())
                continue;

            if (!cell.candy.IsUnlockedAndReadyOnProgress())
            {
                stopped[column] = true;
                continue;
            }

            // The whole run of candies above it must be free to move, or none move. Example: rows
            // 7, 6 and 5 can move left and row 4 cannot, so rows 7 to 5 shift together.
            var move = true;
            for (var i = row; i >= 0; i--)
            {
                var candy = GetCell(column, i).candy;
                if (candy != null && candy.CanMoveLeft(false))
                    move = move && candy.IsUnlockedAndReadyOnProgress();
                else
                    break;
            }

            if (!move)
                continue;

            for (; row >= 0; row--)
            {
                var candy = GetCell(column, row).candy;
                if (candy != null && candy.CanMoveLeft(false))
                    candy.MoveLeft();
                else
                    break;
            }

            // A single shift per column each frame keeps a column from moving twice in one frame.
            stopped[column] = true;
        }
    }

    private void AddNewCandy(Cell cell)
    {
        // Counted before any branch, so scheduled items also advance the pace of the item
        // generators.
        generated++;

        ItemGeneratorConfig gen = null;
        var diff = 0;

        // Scheduled items come first: each one is produced Count times, then removed. -1 is passed
        // as the source row when the item has no source cell.
        var list = scheduledGenerator[cell.column];
        if (list.Count > 0)
        {
            var itemCount = list[0];
            cell.FillCandy(itemCount.fromCell != null ? itemCount.fromCell.row : -1, itemCount.ItemKind,
                itemCount.Color);
            itemCount.Count--;
            if (itemCount.Count <= 0)
                list.RemoveAt(0);
            return;
        }
        else
        {
            if (!gameFinished)
            {
                foreach (var gen0 in The.level.ItemGenerator)
                {
                    // Picks the config that is furthest behind its pace: expected = generated /
                    // Interval, with integer division. Example: generated 10 and Interval 3 give
                    // 3; with Generated 1 the lag is 2. The largest positive lag wins, ties keep
                    // the earlier config, and full configs are skipped.
                    if (gen0.Generated == gen0.Count) continue;

                    var genGenerated = generated / gen0.Interval;
                    if (genGenerated - gen0.Generated > diff)
                    {
                        diff = genGenerated - gen0.Generated;
                        gen = gen0;
                    }
                }
            }
        }

        // With no lagging config, a regular random candy is made if the level allows it. Otherwise
        // the cell stays empty.
        if (gen != null)
        {
            cell.FillCandy(-1, gen.ItemKind, gen.ColorKind);
            gen.Generated++;
        }
        else if (The.level.generateNormalCandies)
        {
            cell.FillCandy(-1, ItemKind.Normal, ColorKind.Random);
        }
    }

    /// <summary>
    ///     Creates the view.
    /// </summary>
    /// <returns>The view.</returns>
    /// <param name="prefab">Prefab.</param>
    /// <param name="localPosition">Local position.</param>
    public GameObject AddChild(GameObject prefab, Vector3 localPosition)
    {
        if (prefab == null)
        {
            UnityEngine.Debug.LogError("Adding child failed! Prefab is null!");
            return null;
        }

        // The view is parented to CandiesHolder so it scrolls with the board. Its scale is reset
        // to one after parenting.
        var view = Instantiate(prefab) as GameObject;
        view.transform.parent = CandiesHolder;
        view.transform.localPosition = localPosition;
        view.transform.localScale = Vector3.one;

        return view;
    }

    /// <summary>
    /// Gets the random color on current level.
    /// </summary>
    /// <returns>The random color.</returns>
    public ColorKind GetRandomColor()
    {
        // Random.Range with int arguments excludes the upper bound, so the result runs from 1 to
        // numberOfColours. Example: 5 colours gives 1 to 5.
        return (ColorKind)UnityEngine.Random.Range(1, The.level.numberOfColours + 1);
    }

    public ColorKind GetRandomHarvestColor()
    {
        // Gives 1 to harvest.Length - 1; index 0 is never chosen.
        return (ColorKind)UnityEngine.Random.Range(1, GamePrefabs.instance.harvest.Length);
    }

    public void OnNeighbourKilled4(int column, int row)
    {
        // Neighbours are only recorded here. KillNeighbours notifies them later, and positions off
        // the board are dropped because GetCell returns null.
        foreach (var xy in Neighbours4)
        {
            var cell = GetCell(column + xy.x, row + xy.y);
            if (cell != null)
                killedNeighbours.Add(cell);
        }
    }

    public void OnNeighbourKilled8(int column, int row)
    {
        foreach (var xy in Neighbours8)
        {
            var cell = GetCell(column + xy.x, row + xy.y);
            if (cell != null) 
                killedNeighbours.Add(cell);
        }
    }

    /// <summary>
    /// Offset in cells; x is the column step and y the row step.
    /// </summary>
    public struct XY
    {
        internal int x;
        internal int y;
    }


    public void AddScoreNoMult(int scores, GameObject context, ColorKind colorKind)
    {
        AddScoreNoMult(scores, context.transform.position, colorKind);
    }
    
    public void AddScoreNoMult(int scores, Vector3 position, ColorKind colorKind)
    {
        // A zero score adds nothing and shows no floating text.
        if (scores != 0)
        {
            score += scores;
            GameGuiJelly.instance.Sync();
            GuiBase.SpawnColoredText(position, scores, (int) colorKind);
        }
    }

    public void AddScore(int scores, GameObject context, ColorKind colorKind)
    {
        // Several AddScore calls in one frame share one multiplier, because a repeat call in the
        // same frame first undoes the previous increment. Example with ScoreMult 1: two calls in
        // frame 10 both score x1 and leave ScoreMult at 2, then one call in frame 11 scores x2 and
        // leaves 3. The burn sound plays once per frame, pitched by the multiplier used - 1.
        if (lastScoreMultIncreaseFrame == Time.frameCount)
            ScoreMult--;
        else
            SoundFxManager.instance.PlayLineBurn(Mathf.Min(ScoreMult, 7) - 1);

        AddScoreNoMult(scores * Mathf.Min(ScoreMult, 7), context, colorKind);
        lastScoreMultIncreaseFrame = Time.frameCount;

        // The multiplier used is capped at 7; ScoreMult goes up to 8, so that a same-frame undo
        // comes back to 7. It goes back to 1 one second after AfterMove through
        // ScheduleResetScoreMove, and MakeMove cancels that pending reset.
        ScoreMult++;
        if (ScoreMult > 8) ScoreMult = 8;
    }

    public void OnDestroyCandy(CandyObject candy)
    {
        // Each destroyed candy adds one star toward the refill booster.
        AddRocketStars(1, candy);
        // A hint that contains a destroyed candy is no longer valid, so it is cleared and
        // recomputed.
        if (hint.Contains(candy))
        {
            CancelHint();
            ResetHintTimer();
        }

        // A candy matching several goals counts toward each of them.
        if (The.level.WinCondition == WinCondition.DestroyTargetItems)
            foreach (var itemCount in TargetCandies)
                if (candy.Fit(itemCount))
                {
                    itemCount.Decrease();
                    UpdateGoal();
                }

        CheckShowTargetItemOnDestroy(candy);
    }

    public void CheckShowTargetItemOnDestroy(CandyObject candy)
    {
        // For ShowTargetItems, destroying a matching candy raises its counter again. This undoes
        // the decrease made when the candy was created.
        if (The.level.WinCondition == WinCondition.ShowTargetItems)
            foreach (var itemCount in TargetCandies)
                if (candy.Fit(itemCount))
                {
                    itemCount.Count++;
                    UpdateGoal();
                }
    }

    public void OnCreateCandy(CandyObject candy)
    {
        CheckShowTargetItemsOnCreate(candy);
    }

    public void CheckShowTargetItemsOnCreate(CandyObject candy)
    {
        // For ShowTargetItems, each matching candy that appears lowers the remaining count.
        if (The.level.WinCondition == WinCondition.ShowTargetItems)
            foreach (var itemCount in TargetCandies)
                if (candy.Fit(itemCount))
                {
                    itemCount.Decrease();
                    UnityEngine.Debug.Log("Left " + itemCount);
                    UpdateGoal();
                }
    }

    private void UpdateGoal()
    {
        GameGuiJelly.instance.Sync();
    }

    /// <summary>
    /// Returns null for positions off the board; otherwise whatever cell the Down link holds.
    /// </summary>
    public Cell GetDownCell(int column, int row)
    {
        var cell = GetCell(column, row);
        if (cell == null) return null;
        return cell.Down;
    }

    public void OnHarvestCollected(CandyObject candy)
    {
        // Used only for CollectTargetItems; every goal entry that fits is lowered by one.
        if (The.level.WinCondition == WinCondition.CollectTargetItems)
            foreach (var itemCount in TargetCandies)
                if (candy.Fit(itemCount))
                {
                    itemCount.Count--;
                    UpdateGoal();
                    SoundUtils.PlaySound(SoundFxManager.instance.HarvestCollected);
                }
    }

    public void BoosterTimeFreeze()
    {
        // The clock then runs at half speed.
        timerScale = 0.5f;
    }

    public void BoosterAddTime(int seconds)
    {
        // Both limits are raised here. CheckLoseCoroutine reads them again and avoids the loss if
        // the limit is no longer reached.
        TimeLimit += seconds;
        UnityEngine.Debug.Log("Now time: " + TimeLimit);
        GameGuiJelly.instance.Sync();
    }

    public void BoosterAddMoves(int movesToAdd)
    {
        MoveLimit += movesToAdd;
        UnityEngine.Debug.Log("Now moves: " + MoveLimit);
        GameGuiJelly.instance.Sync();
    }

    public void BoosterKillerCandy(int radius)
    {
        killerRadius = radius;
        SetCustomTouchCallback(KillerCallback, SpellKind.Killer);
    }

    private void SetCustomTouchCallback(Func<Cell, bool> customTouchCallback, SpellKind newSpellKind = SpellKind.None)
    {
        // The previous booster's button is switched off only when a different spell takes over.
        // Passing null with the default None clears the active booster.
        if (customTouchSpell != newSpellKind) BoosterButton.SetBoosterState(customTouchSpell, false);

        customTouchSpell = newSpellKind;
        CustomTouch = customTouchCallback;
    }

    private bool KillerCallback(Cell cell)
    {
        // Taps on hidden cells return false; visible taps return true even when nothing was hit.
        if (!cell.IsVisible()) return false;

        // The booster is charged and cleared only when at least one cell reacted. Otherwise it
        // stays armed for another tap.
        var actived = ActivateKiller(cell);
        if (actived)
        {
            KillNeighbours();
            OnBoosterUsed(SpellKind.Killer);
            SetCustomTouchCallback(null);
        }

        return true;
    }

    private bool ActivateKiller(Cell cell)
    {
        var candyObjectActived = false;
        for (var x = -killerRadius + 1; x <= killerRadius - 1; x++)
            for (var y = -killerRadius + 1; y <= killerRadius - 1; y++)
            {
                var targetCell = GetCell(cell.column + x, cell.row + y);
                // The call comes before || so short-circuiting never skips a cell.
                if (targetCell != null) candyObjectActived = targetCell.ActivateKiller() || candyObjectActived;
            }

        return candyObjectActived;
    }

    public void Lock()
    {
        locked++;
    }

    public void Unlock()
    {
        locked--;
    }

    public bool IsUnlocked()
    {
        return locked == 0;
    }

    public void BlockInput()
    {
        // Each block restarts the one-second lose timer.
        inputIsBlocked++;
        ResetLoseTimer();
    }

    public void ResetLoseTimer()
    {
        checkLoseTimer = new Timer(1f);
    }

    public void UnblockInput()
    {
        inputIsBlocked--;
        // The timer is restarted only while blocks remain. It is not restarted when the last block
        // is released.
        if (inputIsBlocked > 0)
            ResetLoseTimer();
    }

    public bool IsInputLocked()
    {
        // A moving or locked candy blocks input as well.
        return inputIsBlocked > 0 || !IsReady();
    }

    public void LockFall()
    {
        lockedFall++;
    }

    public void UnlockFall()
    {
        lockedFall--;
    }

    private bool IsFallLocked()
    {
        return lockedFall > 0;
    }


    /// <summary>
    /// Converts CellKind to sprite name.
    /// </summary>
    public static string GetSpriteCell(CellKind startItem, ColorKind startColor = ColorKind.Random)
    {
        switch(startItem)
        {
            case CellKind.Normal:
                return "Block";
            case CellKind.Jelly:
            case CellKind.Jelly2:
            case CellKind.Jelly3:
            case CellKind.Jelly4:
                // Jelly, chocolate and moving-jelly cells use the enum name as the sprite name.
                // Unknown kinds log an error and return an empty string.
                return startItem.ToString();
            case CellKind.Chocolate:
                return startItem.ToString();
            case CellKind.MovingJelly:
                return startItem.ToString();
            default:
                UnityEngine.Debug.LogError("Unknown start item:" + startItem);
                return string.Empty;
        }
    }

    /// <summary>
    /// Converts ItemKind to sprite name.
    /// </summary>
    public static string GetSprite(ItemKind startItem, ColorKind startColor = ColorKind.Random)
    {
        switch(startItem)
        {
            case ItemKind.None:
                return string.Empty;
            case ItemKind.EmptyCage:
            case ItemKind.Obstacle:
                return startItem.ToString();
            case ItemKind.Bomb:
            case ItemKind.Balloon:
            case ItemKind.Normal:
            case ItemKind.Harvest:
                // Coloured kinds add the colour's enum name after the item name. Cages and
                // obstacles use the item name alone.
                return startItem.ToString() + startColor;
            default:
                UnityEngine.Debug.LogError("Unknown start item:" + startItem);
                return string.Empty;
        }
    }

    public int GetScore(FriendInfo thisFriendInfo, LevelConfig levelConfig)
    {
        if (levelConfig == null) return 0;

        var campaign = levelConfig.Campaign;
        var level = levelConfig.Index;
        // Returns 0 if any level of the nested response is missing. A friend with no score for the
        // level gets 0, not an exception.
        if (thisFriendInfo.friendInfoResponse == null ||
            thisFriendInfo.friendInfoResponse.campaigns == null ||
            thisFriendInfo.friendInfoResponse.campaigns.levels == null ||
            !thisFriendInfo.friendInfoResponse.campaigns.levels.ContainsKey(campaign) ||
            thisFriendInfo.friendInfoResponse.campaigns.levels[campaign].levelScores == null ||
            !thisFriendInfo.friendInfoResponse.campaigns.levels[campaign].levelScores.ContainsKey(level))
            return 0;

        return thisFriendInfo.friendInfoResponse.campaigns.levels[campaign].levelScores[level];
    }

    private IEnumerator ShiftLevel()
    {
        var locked = false;
        while (true)
        {
            // The target is read again every frame, so a scroll in progress follows followRow as
            // it changes.
            var needShiftRows = followRow;
            var currentShift = CandiesHolder.transform.localPosition.y / Cell.height - originalCandiesHolderPosition.y;
            if (Math.Abs(needShiftRows - currentShift) > 0.0001)
            {
                // Speed grows with the remaining distance, 3 plus half the distance per second.
                // Example: 4 rows away moves at 5.
                var levelShiftSpeed = 3f + Mathf.Abs(needShiftRows - currentShift) / 2;

                CandiesHolder.transform.localPosition = Vector3.MoveTowards(
                    CandiesHolder.transform.localPosition,
                    originalCandiesHolderPosition + new Vector3(0, needShiftRows * Cell.height, 0),
                    Time.deltaTime * levelShiftSpeed);
                // The timer, board lock and input block are taken once when motion starts and
                // released together when the target is reached.
                if (!locked)
                {
                    locked = true;
                    LockTimer();
                    Lock();
                    BlockInput();
                }
            }
            else
            {
                if (locked)
                {
                    Unlock();
                    UnblockInput();
                    UnlockTimer();
                }

                break;
            }

            yield return null;
        }
    }

    public int GetTopRow()
    {
        var minRow = 0;
        var maxRow = GetMaxPossibleTopRow();
        // Finds the first row at or after minVisibleRow with a movable candy and clamps it to
        // 0..GetMaxPossibleTopRow.
        for (var row = minVisibleRow; row < The.level.numberOfRows; row++)
        for (var column = 0; column < The.level.numberOfColumns; column++)
        {
            var cell = GetCell(column, row);
            if (cell.candy != null && cell.candy.CanMove()) return Mathf.Clamp(row, minRow, maxRow);
        }

        // With no movable candy, the fallback is below the current window. CalculateBounds takes
        // the maximum, so the window does not move back.
        return maxRow - MaxVerticalVisibleRows + 1;
    }

    private void CalculateBounds()
    {
        // Example: 20 rows with minVisibleRow 5 gives maxVisibleRow 13 and followRow 9.
        minVisibleRow = Mathf.Max(minVisibleRow, GetTopRow());
        maxVisibleRow = Mathf.Min(minVisibleRow + MaxVerticalVisibleRows - 1, The.level.numberOfRows - 1);
        followRow = (minVisibleRow + maxVisibleRow) / 2;
    }


    private int GetComboScore(List<CandyObject> chain)
    {
        var score = 0;
        // Sums each candy's estimated score. ProcessAI treats a positive total as a column worth a
        // rocket.
        foreach (var candyObject in chain)
            score += candyObject.GetObjectEstimatedScore();

        return score;
    }

    private List<CandyObject> GetBestHint(List<List<CandyObject>> hints)
    {
        var bestScore = int.MinValue;
        List<CandyObject> bestHint = null;

        foreach (var chain in hints)
        {
            var bestScore0 = GetComboScore(chain);

            // Strictly greater, so ties keep the earlier chain. Returns null when the list is
            // empty.
            if (bestScore0 > bestScore)
            {
                bestScore = bestScore0;
                bestHint = chain;
            }
        }

        return bestHint;
    }

    private void ProcessAI(List<List<CandyObject>> hints)
    {
        // The AI acts when the cheat is on, or when the bot plays with input free and no popup.
        if (CheatsAi || (GlobalSetup.bot && !IsInputLocked() && !IngamePopup.PopupsShown()))
        {
            var bestHint = GetBestHint(hints);

            if (bestHint != null)
            {
                // Chain.chain is set before CheckAndBurn, which burns starting from the chain's
                // first candy.
                Chain.chain = bestHint;
                Chain.CheckAndBurn(bestHint[0]);
                // On timed levels each AI move uses two seconds of the clock.
                if (The.level.IsTimeLimit) passedTime +=2;
            }
        }
    }

    private void ProcessAI(SpellKind spell)
    {
        // && binds tighter than ||, so the AI cheat alone lets this run even without the booster.
        if (CheatsAi || GlobalSetup.bot && !IsInputLocked() && !IngamePopup.PopupsShown() && GlobalLogic.GetBoosterCount(spell) > 0)
        {
            switch (spell)
            {
                case SpellKind.Rocket:
                    // Only Rocket is handled. A random column is picked among those whose candies
                    // have a positive estimated score.
                    var bestColumns = new List<int>();
                    for (var column = 0; column < The.level.numberOfColumns; column++)
                    {
                        var candyObjects = new List<CandyObject>();
                        for (var row = 0; row < The.level.numberOfRows; row++)
                        {
                            var candy = GetCandy(column, row);
                            if (candy != null) candyObjects.Add(candy);
                        }

                        var score = GetComboScore(candyObjects);
                        if (score > 0)
                            bestColumns.Add(column);
                    }

                    if (bestColumns.Count > 0)
                    {
                        LaunchBoosterRocket(bestColumns[UnityEngine.Random.Range(0, bestColumns.Count)]);
                        if (The.level.IsTimeLimit) passedTime += 2;
                    }

                    break;
            }
        }
    }
    private void KillNeighbours()
    {
        // Scheduled activations run first, then neighbour notifications. Cells in burned are
        // skipped in both, and all three sets are cleared once both are done.
        foreach (var candyObject in scheduledActivations)
        {
            if (!burned.Contains(candyObject.Cell))
                candyObject.Activate();
        }

        foreach (var cell in killedNeighbours)
        {
            if (!burned.Contains(cell))
                cell.OnNeighbourKilled();
        }

        killedNeighbours.Clear();
        burned.Clear();
        scheduledActivations.Clear();
    }


    public void AddToBurned(Cell cell)
    {
        // Marks a cell to be skipped by the next KillNeighbours call.
        burned.Add(cell);
    }

    public void ScheduleGenerator(int column, ItemCount itemCount)
    {
        // The item will be produced by that column's generator before its regular candies.
        scheduledGenerator[column].Add(itemCount);
    }

    public void UnCastBooster()
    {
        // The aiming rocket is destroyed only when no rocket is in flight.
        if (rocketLaunched == 0) Destroy(selectedRocket);
        SetCustomTouchCallback(null);
    }

    public override void CastBooster(SpellKind spellKind)
    {
        // Only one touch booster can be active; a cast while another waits is ignored.
        if (CustomTouch != null)
            return;
        
        if (GlobalLogic.GetBoosterCount(spellKind) == 0)
        {
            UnityEngine.Debug.LogError("Not casting booster = 0: " + spellKind);
            return;
        }

        SoundUtils.PlaySound(SoundFxManager.instance.BoosterSelected);

        var isBoosterCancleled = false;
        var isBoosterUsedImmideatly = false;
        // Immediate boosters are charged at once. Touch and aiming boosters light their button and
        // are charged later through OnBoosterUsed. MeshMaster and Key are cancelled when nothing
        // is affected.
        switch (spellKind)
        {
            case SpellKind.AirBalloon:
                SetCustomTouchCallback(BoosterAirBalloonCallback, SpellKind.AirBalloon);

                break;
            case SpellKind.Rocket:
                // The coroutine runs up to its first yield inside StartCoroutine, so the touch
                // callback is installed before CastBooster lights the button.
                StartCoroutine(CheckRocketLaunch());
                break;

            case SpellKind.CrossRocket:
                StartCoroutine(CheckCrossRocketLaunch());
                break;
            case SpellKind.Killer:
                BoosterKillerCandy(1);
                break;
            case SpellKind.TimeFreeze:
                BoosterTimeFreeze();
                isBoosterUsedImmideatly = true;
                break;
            case SpellKind.AddMoves:
                BoosterAddMoves(10);
                isBoosterUsedImmideatly = true;
                break;
            case SpellKind.AddTime:
                BoosterAddTime(30);
                isBoosterUsedImmideatly = true;
                break;
            case SpellKind.MeshMaster:
                if (BoosterDestroyAllCages())
                    isBoosterUsedImmideatly = true;
                else
                    isBoosterCancleled = true;
                break;
            case SpellKind.Key:
                if (BoosterKey()) // no keys - no fun
                    isBoosterUsedImmideatly = true;
                else
                    isBoosterCancleled = true;
                break;
            default:
                UnityEngine.Debug.LogError("Unknown booster " + spellKind);
                break;
        }

        if (!isBoosterCancleled)
        {
            if (isBoosterUsedImmideatly)
            {
                UnityEngine.Debug.Log("Booster was used:" + spellKind);
                OnBoosterUsed(spellKind);
            }
            else
            {
                UnityEngine.Debug.Log("Booster was not used yet:" + spellKind);
                BoosterButton.SetBoosterState(spellKind, true);
            }
        }
        else
        {
            OnBoosterCancelled(spellKind);
        }
    }

    private IEnumerator CheckRocketLaunch()
    {
        // Exits if the window's last row has no cell at column 0.
        rocketColumn = 0;
        var cell = GetCell(rocketColumn, maxVisibleRow);
        if (cell == null) yield break;
        // The callback takes every tap, so taps on the board do nothing while aiming.
        SetCustomTouchCallback(delegate (Cell cell1)
        {
            return true;
        }, SpellKind.Rocket);

        selectedRocket = AddChild(GamePrefabs.instance.rocket.gameObject,
            cell.localPosition);
        rocketReady = false;
        BoosterButton.SetBoosterProgress(SpellKind.Rocket, 100);

        while (!Input.GetMouseButtonDown(0)) yield return null;

        // While the button is held, the rocket follows the pointer's column along the window's
        // last row. Pointing off the board makes it not ready.
        while (!Input.GetMouseButtonUp(0))
        {
            var world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var localPos = CandiesHolder.transform.InverseTransformPoint(world);
            var newRocketColumn = Cell.GetColumn(localPos);
            var cell1 = GetCell(newRocketColumn, maxVisibleRow);
            if (cell1 != null)
            {
                if (selectedRocket)
                {
                    rocketColumn = newRocketColumn;
                    selectedRocket.transform.localPosition = cell1.localPosition;
                    rocketReady = true;
                }
            }
            else
            {
                rocketReady = false;
            }

            yield return null;
        }

        // Released over a valid column with no popup, it launches. Otherwise the rocket is
        // destroyed and the booster is not charged.
        if (rocketReady && !IngamePopup.PopupsShown())
            LaunchBoosterRocket(rocketColumn);
        else
            Destroy(selectedRocket);

        SetCustomTouchCallback(null);
    }

    int rocketRow;
    private IEnumerator CheckCrossRocketLaunch()
    {
        // Works like rocket aiming, but the pointer picks any cell, and the bot skips input.
        SetCustomTouchCallback(delegate(Cell cell1)
        {
            return true;
        }, SpellKind.CrossRocket);
        rocketColumn = 0;

        var cell = GetCell(rocketColumn, maxVisibleRow);
        selectedRocket = AddChild(GamePrefabs.instance.rocket.gameObject,
            cell.localPosition);
        rocketReady = false;

        while (!Input.GetMouseButtonDown(0) && !GlobalSetup.bot) yield return null;

        while (!Input.GetMouseButtonUp(0) && !GlobalSetup.bot)
        {
            var world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var localPos = CandiesHolder.transform.InverseTransformPoint(world);
            var newRocketColumn = Cell.GetColumn(localPos);
            var newRocketRow = Cell.GetRow(localPos);
            var cell1 = GetCell(newRocketColumn, newRocketRow);
            if (cell1 != null)
            {
                rocketColumn = newRocketColumn;
                rocketRow = newRocketRow;
                selectedRocket.transform.localPosition = cell1.localPosition;
                rocketReady = true;
            }
            else
            {
                rocketReady = false;
            }

            yield return null;
        }

        // && binds before ||, so the bot always launches, at a random column and a row inside the
        // visible window.
        if (rocketReady && !IngamePopup.PopupsShown() || GlobalSetup.bot)
        {
            if (GlobalSetup.bot)
            {
                rocketColumn = UnityEngine.Random.Range(0, The.level.numberOfColumns);
                rocketRow = UnityEngine.Random.Range(minVisibleRow, maxVisibleRow+1);
            }
            StartCoroutine(CrossRocketCoroutine(rocketColumn, rocketRow));
            OnBoosterUsed(SpellKind.CrossRocket);
        }
        else
            Destroy(selectedRocket);

        SetCustomTouchCallback(null);
    }

    private void OnBoosterUsed(SpellKind spellKind )
    {
        switch (spellKind)
        {
            // Rocket plays no sound here because RocketCoroutine plays the launch sound itself.
            // Any kind not listed plays the rocket launch sound.
            case SpellKind.Rocket:
                break;
            case SpellKind.MeshMaster:
                SoundUtils.PlaySound(SoundFxManager.instance.UseBooster1);
                break;
            case SpellKind.AirBalloon:
                SoundUtils.PlaySound(SoundFxManager.instance.UseBooster2);
                break;
            case SpellKind.Killer:
                SoundUtils.PlaySound(SoundFxManager.instance.UseBooster3);
                break;
            case SpellKind.Key:
                SoundUtils.PlaySound(SoundFxManager.instance.UseBooster4);
                break;
            default:
                SoundUtils.PlaySound(SoundFxManager.instance.RocketLaunch);
                break;
        }

        // Charging happens here: the button is switched off, the booster count drops by one and
        // the use is counted.
        BoosterButton.SetBoosterState(spellKind, false);
        usedBoosters++;
        GlobalLogic.AddBoosterCount(spellKind, -1);
        SyncRocketStars();
    }

    void OnBoosterCancelled(SpellKind spellKind)
    {
        Debug.Log("Booster was cancelled:" + spellKind);
        SetCustomTouchCallback(null);
    }

    private void LaunchBoosterRocket(int column)
    {
        StartCoroutine(RocketCoroutine(column, 0));
        OnBoosterUsed(SpellKind.Rocket);
    }

    private IEnumerator RocketCoroutine(int column, int addScores)
    {
        // The board lock and fall lock are held for the whole flight and released at the end.
        rocketLaunched++;
        Lock();
        LockFall();
        SoundUtils.PlaySound(SoundFxManager.instance.RocketLaunch);

        // Reuses the aiming rocket if there is one, otherwise spawns a new one at the window's
        // last row.
        var rocket = selectedRocket ?? AddChild(GamePrefabs.instance.rocket.gameObject,
            GetCell(column, maxVisibleRow).localPosition);
        selectedRocket = null;
        // The rocket moves from maxVisibleRow to minVisibleRow, activating each cell's candy, and
        // takes 0.075 s per step. Example: rows 3 to 11 give 9 cells in about 0.6 s.
        for (var row = maxVisibleRow; row >= minVisibleRow; row--)
        {
            var cell = GetCell(column, row);
            if (cell.candy != null) cell.candy.Activate();

            if (row == minVisibleRow) break;

            var nextCell = GetCell(column, row - 1);

            var timer = new Timer(0.075f);
            while (!timer.IsEnded())
            {
                rocket.transform.localPosition = Vector3.Lerp(cell.localPosition,
                    nextCell.localPosition, timer.GetCompletePercent());
                yield return null;
            }
        }

        AddScoreNoMult(addScores, rocket.transform.position, GetRandomColor());

        SoundUtils.PlaySound(SoundFxManager.instance.RocketExplosion);

        var rocketComp = rocket.GetComponent<Rocket>();

        var explosion = rocketComp.explode;
        var flame = rocketComp.flame;

        // Flame and explosion are detached first, so they outlive the rocket and are destroyed one
        // and two seconds later.
        if (flame != null)
        {
            flame.transform.parent = null;
            flame.GetComponent<ParticleSystem>().enableEmission = false;
            Destroy(flame.gameObject, 1f);
        }

        if (explosion != null)
        {
            explosion.transform.parent = null;
            explosion.SetActive(true);
            Destroy(explosion.gameObject, 2f);
        }

        Destroy(rocket); // immideatly kill rocket
        Unlock();
        UnlockFall();
        rocketLaunched--;
    }
    
    private IEnumerator RocketCoroutineWin(int column, int addScores)
    {
        rocketLaunched++;
        Lock();
        LockFall();
        SoundUtils.PlaySound(SoundFxManager.instance.RocketLaunch);

        // Same flight as RocketCoroutine but always with a new rocket. addScores is added at the
        // end without the multiplier.
        var rocket = AddChild(GamePrefabs.instance.rocket.gameObject,
            GetCell(column, maxVisibleRow).localPosition);
        for (var row = maxVisibleRow; row >= minVisibleRow; row--)
        {
            var cell = GetCell(column, row);
            if (cell.candy != null) cell.candy.Activate();

            if (row == minVisibleRow) break;

            var nextCell = GetCell(column, row - 1);

            var timer = new Timer(0.075f);
            while (!timer.IsEnded())
            {
                rocket.transform.localPosition = Vector3.Lerp(cell.localPosition,
                    nextCell.localPosition, timer.GetCompletePercent());

                yield return null;
            }
        }

        AddScoreNoMult(addScores, rocket.transform.position, GetRandomColor());

        SoundUtils.PlaySound(SoundFxManager.instance.RocketExplosion);

        var rocketComp = rocket.GetComponent<Rocket>();

        var explosion = rocketComp.explode;
        var flame = rocketComp.flame;

        if (flame != null)
        {
            flame.transform.parent = null;
            flame.GetComponent<ParticleSystem>().enableEmission = false;
            Destroy(flame.gameObject, 1f);
        }

        if (explosion != null)
        {
            explosion.transform.parent = null;
            explosion.SetActive(true);
            Destroy(explosion.gameObject, 2f);
        }

        Destroy(rocket); // immideatly kill rocket
        Unlock();
        UnlockFall();
        rocketLaunched--;
    }

    private IEnumerator CrossRocketCoroutine(int column, int row)
    {
        rocketLaunched++;
        Lock();
        LockFall();
        GameObject rocket1 = null;
        GameObject rocket2 = null;
        GameObject rocket3 = null;
        GameObject rocket4 = null;

        SoundUtils.PlaySound(SoundFxManager.instance.RocketLaunch);

        var localPosition = GetCell(column, row).localPosition;
        Destroy(selectedRocket);

        // An arm is created only when the window or board continues in that direction: up, right
        // at 270 degrees, down at 180, left at 90.
        if (row > minVisibleRow)
        {
            rocket1 = AddChild(GamePrefabs.instance.rocket.gameObject, localPosition);
        }

        if (column < The.level.numberOfColumns - 1)
        {
            rocket2 = AddChild(GamePrefabs.instance.rocket.gameObject, localPosition);
            rocket2.transform.localRotation = Quaternion.Euler(0, 0, 270);
        }

        if (row < maxVisibleRow)
        {
            rocket3 = AddChild(GamePrefabs.instance.rocket.gameObject, localPosition);
            rocket3.transform.localRotation = Quaternion.Euler(0, 0, 180);
        }

        if (column > 0)
        {
            rocket4 = AddChild(GamePrefabs.instance.rocket.gameObject, localPosition);
            rocket4.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }

        var candy1 = GetCandy(column, row);
        if (candy1 != null) candy1.Activate();

        // The loop runs far enough for every arm to reach the board edge. Example: 8 columns and
        // 10 rows with a start at column 2, row 3 gives max(3, 2, 7, 6) = 7 steps.
        var limit = Mathf.Max(
            row,
            column,
            The.level.numberOfRows - row,
            The.level.numberOfColumns - column);

        // Step i hits the four cells at distance i; at step 0 that is the start cell. Empty cells
        // get ClearContent instead.
        for (var i = 0; i < limit; i++)
        {
            ActivateAt(column, row+i);
            ActivateAt(column, row- i);
            ActivateAt(column + i, row);
            ActivateAt(column - i, row);

            var cell1 = GetCell(column, row - i);
            var cell2 = GetCell(column + i, row);
            var cell3 = GetCell(column, row + i);
            var cell4 = GetCell(column - i, row);
            var nextCell1 = GetCell(column, row - i - 1);
            var nextCell2 = GetCell(column + i + 1, row);
            var nextCell3 = GetCell(column, row + i + 1);
            var nextCell4 = GetCell(column - i - 1, row);

            // An arm explodes once it has no next cell. A destroyed rocket compares equal to null
            // from the next frame on, so each arm explodes only once.
            if (rocket1 != null && nextCell1 == null) 
                ExplodeRocket(rocket1);

            if (rocket2 != null && nextCell2 == null) 
                ExplodeRocket(rocket2);

            if (rocket3 != null && nextCell3 == null) 
                ExplodeRocket(rocket3);

            if (rocket4 != null && nextCell4 == null) 
                ExplodeRocket(rocket4);

            var timer = new Timer(0.075f);
            while (!timer.IsEnded())
            {
                if (rocket1 != null && cell1 != null && nextCell1 != null)
                    rocket1.transform.localPosition = Vector3.Lerp(cell1.localPosition,
                        nextCell1.localPosition, timer.GetCompletePercent());

                if (rocket2 != null && cell2 != null && nextCell2 != null)
                    rocket2.transform.localPosition = Vector3.Lerp(cell2.localPosition,
                        nextCell2.localPosition, timer.GetCompletePercent());

                if (rocket3 != null && cell3 != null && nextCell3 != null)
                    rocket3.transform.localPosition = Vector3.Lerp(cell3.localPosition,
                        nextCell3.localPosition, timer.GetCompletePercent());

                if (rocket4 != null && cell4 != null && nextCell4 != null)
                    rocket4.transform.localPosition = Vector3.Lerp(cell4.localPosition,
                        nextCell4.localPosition, timer.GetCompletePercent());

                yield return null;
            }
        }

        // Arms still flying when the loop ends explode here.
        if (rocket1 != null)
            ExplodeRocket(rocket1);
        if (rocket2 != null)
            ExplodeRocket(rocket2);
        if (rocket3 != null)
            ExplodeRocket(rocket3);
        if (rocket4 != null)
            ExplodeRocket(rocket4);

        Unlock();
        UnlockFall();
        rocketLaunched--;
    }

    private static void ExplodeRocket(GameObject rocket3)
    {
        if (rocket3 == null)
            return;

        SoundUtils.PlaySound(SoundFxManager.instance.RocketExplosion);
        var rocketComp = rocket3.GetComponent<Rocket>();

        var explosion = rocketComp.explode;
        var flame = rocketComp.flame;

        if (flame != null)
        {
            flame.transform.parent = null;
            flame.GetComponent<ParticleSystem>().enableEmission = false;
            Destroy(flame.gameObject, 1f);
        }

        if (explosion != null)
        {
            explosion.transform.parent = null;
            explosion.SetActive(true);
            Destroy(explosion.gameObject, 2f);
        }

        Destroy(rocket3);
    }

    private void ActivateAt(int column, int row)
    {
        var candy = GetCandy(column, row);
        if (candy != null)
        {
            candy.Activate();
        }
        else
        {
            var cell = GetCell(column, row);
            // Positions off the board are ignored.
            cell?.ClearContent();
        }
    }

    private CandyObject GetCandy(int x, int y)
    {
        var cell = GetCell(x, y);
        return cell != null ? cell.candy : null;
    }
    
    private bool BoosterKey()
    {
        // Keys are used up and the booster charged only when at least one lock was opened.
        if (Key.UnlockAllLocks() > 0)
        {
            Key.UnlockAllKeys();
            return true;
        }
        return false;
    }

    private bool BoosterAirBalloonCallback(Cell cell)
    {
        if (!cell.IsVisible()) return false;
        // Only colour-based candies trigger the balloon. Taps on other visible cells keep the
        // booster armed.
        if (cell.candy is BaseColorCandy)
        {
            Balloon.ActivateCandiesWithColor(cell.candy.GetColor());
            SetCustomTouchCallback(null);
            OnBoosterUsed(SpellKind.AirBalloon);
        }

        return true;
    }

    private bool BoosterDestroyAllCages()
    {
        int count = 0;
        // Only visible candies lose their cages. The booster is cancelled when no cage was
        // removed.
        foreach (var candyObject in GetVisibleCandies())
        {
            if (candyObject.RemoveCage())
            {
                count++;
            }
        }
        return count>0;
    }

    public void ScheduleActivation(CandyObject candy)
    {
        // The candy is activated in the next KillNeighbours call unless its cell was burned first.
        scheduledActivations.Add(candy);
    }

    public List<CandyObject> GetVisibleCandies()
    {
        var visible = new List<CandyObject>();
        // Covers the window rows minVisibleRow to maxVisibleRow, both included.
        for (var row = minVisibleRow; row <= maxVisibleRow; row++)
        for (var column = 0; column < The.level.numberOfColumns; column++)
        {
            var cell = GetCell(column, row);
            if (cell.candy != null)
                visible.Add(cell.candy);
        }

        return visible;
    }

    public void AddRocketStars(int blocks, CandyObject candy)
    {
        if (gameFinished)
            return;

        // No stars build up while a refill booster is owned; the progress is reset to 0 instead.
        if (GlobalLogic.GetBoosterCount(ScoresSetup.RefillSpell) > 0)
        {
            rocketStars = 0;
            return;
        }
        rocketStars += blocks;
        
        // The threshold must be exceeded, not just reached. Example: with 30 stars per booster,
        // the 31st star grants a temporary refill booster and resets the count.
        if (rocketStars > ScoresSetup.StarPerRefillSpell)
        {
            rocketStars = 0;
            SoundUtils.PlaySound(SoundFxManager.instance.BoosterReady);
            GlobalLogic.AddTempBooster(ScoresSetup.RefillSpell, 1);
        }

        // The button's progress is updated when the star animation finishes, not at once.
        GameGuiJelly.AnimateStar(blocks,candy, () =>
        {
            SyncRocketStars();
        });
    }

    public void SyncRocketStars()
    {
        // The button shows progress as a fraction, rocketStars divided by StarPerRefillSpell.
        BoosterButton.SetBoosterProgress(ScoresSetup.RefillSpell, (float)rocketStars / ScoresSetup.StarPerRefillSpell);
    }

    /// <summary>
    /// Checks if popup can pause game
    /// </summary>
    /// <returns>true if popup can pause game</returns>
    public override bool CanPopupsPauseGame()
    {
        return canPopupsPauseGame;
    }
}
