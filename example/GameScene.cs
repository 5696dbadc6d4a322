/*
 * Builds a playable game scene in code and acts as the player's hands on it. Level makes a
 * LevelConfig whose cells all start as normal pieces of random colour. Load records the game kind
 * and level on The, adds a camera and sound, then calls Art before Play, so the prefabs are in
 * place before the GameLogic object is activated. Every prefab hangs under one inactive root made
 * on first use. Tap drives the pointer through engine frames, while Press sends a click straight
 * to a button's object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: the game scene that the engine would load, built in code with blank
/// placeholder art, and the player's hands (a tap on a piece, a press on a button).
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Null until the first Prefab call creates it; every later prefab is parented under this same
    /// root.
    /// </summary>
    private static GameObject prefabs;

    /// <summary>
    /// The booster buttons of the game scene's GUI.
    /// </summary>
    public static readonly Dictionary<SpellKind, BoosterButton> Boosters = new Dictionary<SpellKind, BoosterButton>();

    /// <summary>
    /// A campaign level of normal pieces in random colours, won on reaching the target score.
    /// </summary>
    public static LevelConfig Level(int rows, int columns, int colours, int moveLimit, int targetScore)
    {
        LevelConfig level = Prefab("Level").AddComponent<LevelConfig>();
        level.numberOfRows = rows;
        level.numberOfColumns = columns;
        level.numberOfColours = colours;
        level.MoveLimit = moveLimit;
        level.TargetScore = targetScore;
        level.WinCondition = WinCondition.Scores;
        level.Index = 1;
        // One Row per board row, each holding columns available cells; the default 9 by 9 level
        // gives 81 cells.
        for (int y = 0; y < rows; y++)
        {
            level.rows.Add(new Row(y, columns));
        }
        return level;
    }

    /// <summary>
    /// Loads the game scene for the level, as the next level of the given kind of game.
    /// </summary>
    public static GameLogic Load(LevelConfig level, GameKind gameKind = GameKind.Campaign)
    {
        // Shared state on The is set first, ahead of everything Play activates.
        The.gameKind = gameKind;
        The.nextLevel = level;
        new GameObject("Camera").AddComponent<Camera>();
        SoundFxManager sound = new GameObject("Sound").AddComponent<SoundFxManager>();
        // Seven placeholder clips, LineBurn0 to LineBurn6, fill the sound manager's LineBurn list.
        for (int step = 0; step < 7; step++)
        {
            sound.LineBurn.Add(new AudioClip { name = "LineBurn" + step });
        }
        Art();
        return Play();
    }

    /// <summary>
    /// The game's prefabs (and the editor's), with blank placeholder art.
    /// </summary>
    public static GamePrefabs Art()
    {
        GamePrefabs art = new GameObject("GamePrefabs").AddComponent<GamePrefabs>();
        art.ObjectsShader = new Shader();
        art.cage = Prefab("Cage");
        art.emptyCage = Piece<EmptyCage>("EmptyCage");
        art.starParticles = Prefab("Stars");
        art.rocket = Prefab("Rocket").AddComponent<Rocket>();
        art.rocket.body = Child(art.rocket.gameObject, "Body");
        art.rocket.flame = Child(art.rocket.gameObject, "Flame");
        art.rocket.flame.AddComponent<ParticleSystem>();
        art.rocket.explode = Child(art.rocket.gameObject, "Explosion");
        art.rocket.explode.SetActive(false);
        // Sized by the value of ColorKind.Random, 7, so slot 0 (None) stays null and slots 1 to 6
        // get a pet each, such as "PetRed".
        art.harvest = new GameObject[(int)ColorKind.Random];
        for (int c = 1; c < art.harvest.Length; c++)
        {
            art.harvest[c] = Piece<HarvestCandy>("Pet" + (ColorKind)c);
        }
        art.items.Add(new ItemPrefab { kind = ItemKind.Normal, prefab = Piece<ColorCandy>("Block") });
        // Index 0 is the normal block only because it is added first; adding another item ahead of
        // it would attach the X2 child to the wrong prefab.
        art.items[0].prefab.GetComponent<CandyObject>().x2Child = Child(art.items[0].prefab, "X2");
        art.items.Add(new ItemPrefab { kind = ItemKind.PetBox, prefab = Piece<PetBox>("PetBox") });
        art.items.Add(new ItemPrefab { kind = ItemKind.Balloon, prefab = Piece<Balloon>("Balloon") });
        art.items.Add(new ItemPrefab { kind = ItemKind.Diamond, prefab = Piece<Diamond>("Diamond") });
        art.items.Add(new ItemPrefab { kind = ItemKind.Bomb, prefab = Piece<Bomb>("Bomb") });
        art.items.Add(new ItemPrefab { kind = ItemKind.Lock, prefab = Piece<Lock>("Lock") });
        art.items.Add(new ItemPrefab { kind = ItemKind.Spring, prefab = Piece<Spring>("Spring") });
        // The EmptyCage item reuses the emptyCage prefab made above rather than a second object.
        art.items.Add(new ItemPrefab { kind = ItemKind.EmptyCage, prefab = art.emptyCage });
        art.items.Add(new ItemPrefab { kind = ItemKind.StaticObstacle, prefab = Piece<StaticObstacle>("StaticObstacle") });
        art.items.Add(new ItemPrefab { kind = ItemKind.Key, prefab = Piece<Key>("Key") });
        // The key was just added, so Count - 1 finds it.
        art.items[art.items.Count - 1].prefab.GetComponent<Key>().box = Child(art.items[art.items.Count - 1].prefab, "Box");
        GameObject obstacle = Piece<Obstacle>("Obstacle");
        for (int i = 0; i < 3; i++)
        {
            Child(obstacle, "Shard").AddComponent<Rigidbody>();
        }
        art.items.Add(new ItemPrefab { kind = ItemKind.Obstacle, prefab = obstacle });
        // One cell prefab per CellKind, named after the kind, such as "Jelly2"; Cell.UpdateView
        // asks GamePrefabs for a cell prefab by kind.
        foreach (CellKind kind in Enum.GetValues(typeof(CellKind)))
        {
            art.cells.Add(new CellPrefab { kind = kind, prefab = Prefab(kind.ToString()) });
        }
        art.corners = new Corners();
        // Slots 1 to 15 each get a single variant; slot 0 is not filled here.
        for (int open = 1; open < 16; open++)
        {
            art.corners.corners[open] = new CornerVariants { variants = new List<GameObject> { Prefab("Corner" + open) } };
        }
        art.available = Prefab("Available");
        art.passable = Prefab("Passable");
        art.notPassable = Prefab("NotPassable");
        // The editor's pictures of the pets, one for each colour its palette offers.
        foreach (ColorKind color in Enum.GetValues(typeof(ColorKind)))
        {
            // Eight entries, None and Random included, and they carry only an editor texture, no
            // prefab.
            art.items.Add(new ItemPrefab { kind = ItemKind.Harvest, color = color, editorTexture = new Texture2D(1, 1) });
        }
        return art;
    }

    private static GameLogic Play()
    {
        GameGuiJelly gui = new GameObject("GUI").AddComponent<GameGuiJelly>();
        gui.scoreLabel = gui.gameObject.AddComponent<UILabel>();
        gui.targetLabel = Child(gui.gameObject, "Target").AddComponent<UILabel>();
        gui.movesPanel = Child(gui.gameObject, "Moves").AddComponent<LimitPanel>();
        gui.movesPanel.label = gui.movesPanel.gameObject.AddComponent<UILabel>();
        gui.timePanel = Child(gui.gameObject, "Time").AddComponent<LimitPanel>();
        gui.timePanel.label = gui.timePanel.gameObject.AddComponent<UILabel>();

        // Nine kinds each get a button named "Booster" plus the kind, such as "BoosterRocket"; a
        // later Load replaces the Boosters entry for the same kind.
        foreach (SpellKind kind in new[] { SpellKind.TimeFreeze, SpellKind.AddMoves, SpellKind.AddTime, SpellKind.Killer, SpellKind.MeshMaster, SpellKind.Key, SpellKind.AirBalloon, SpellKind.Rocket, SpellKind.CrossRocket })
        {
            BoosterButton booster = Button(gui.gameObject, "Booster" + kind).gameObject.AddComponent<BoosterButton>();
            booster.spellKind = kind;
            booster.countLabel = booster.gameObject.AddComponent<UILabel>();
            booster.progress = booster.gameObject.AddComponent<UIProgressBar>();
            booster.armedMarker = Child(booster.gameObject, "Armed");
            // Hidden at start; BoosterButton.SetBoosterState shows or hides it as the booster is
            // armed or taken back.
            booster.armedMarker.SetActive(false);
            Boosters[kind] = booster;
        }

        // The popup prefabs sit under the inactive root; Popup gives each a Close button before
        // its own lambda adds the rest.
        PrefabConfig popups = Prefab("Popups").AddComponent<PrefabConfig>();
        popups.Popups = new List<IngamePopup>();
        popups.Popups.Add(Popup<MissionPopup>(p => p.playButton = Button(p.gameObject, "Play")));
        popups.Popups.Add(Popup<WinLevelPopup>(p => p.scoreLabel = p.gameObject.AddComponent<UILabel>()));
        popups.Popups.Add(Popup<LiveLostPopup>(p => p.reasonLabel = p.gameObject.AddComponent<UILabel>()));
        popups.Popups.Add(Popup<PreLoseSpellPopup>(p => p.takeButton = Button(p.gameObject, "Take")));
        popups.Popups.Add(Popup<SpellPopup>(p => p.useButton = Button(p.gameObject, "Use")));

        var game = new GameObject("GameLogic");
        // Components on an inactive object do not wake, so GameLogic stays dormant while Board,
        // CandiesHolder, the borders and prefabConfig are assigned; activating the object
        // afterwards starts it with every field set.
        game.SetActive(false);
        GameLogic logic = game.AddComponent<GameLogic>();
        logic.Board = Child(game, "Board").transform;
        logic.CandiesHolder = Child(logic.Board.gameObject, "Candies").transform;
        logic.TopBorder = Child(game, "TopBorder").transform;
        logic.BottomBorder = Child(game, "BottomBorder").transform;
        logic.BottomFloor = Child(game, "BottomFloor").transform;
        logic.prefabConfig = new List<PrefabConfig> { popups };
        game.SetActive(true);
        return logic;
    }

    /// <summary>
    /// Taps the piece: the pointer goes to it on the screen, presses and lets go.
    /// </summary>
    public static void Tap(CandyObject piece)
    {
        // The press and the release each get their own frame, so the engine sees them apart.
        Input.MovePointer(Camera.main.WorldToScreenPoint(piece.transform.position));
        Input.Press(KeyCode.Mouse0, true);
        Engine.Frame();
        Input.Press(KeyCode.Mouse0, false);
        Engine.Frame();
    }

    public static void Press(UIButton button)
    {
        // No frame is advanced; the OnClick message goes straight to the button's object, which
        // BoosterButton.OnClick answers.
        UICamera.Notify(button.gameObject, "OnClick", null);
    }

    /// <summary>
    /// A prefab: an object kept inactive, as assets are, until it is instantiated.
    /// </summary>
    private static GameObject Prefab(string name)
    {
        // Inactive, so every object beneath it stays inactive in the scene while its own active
        // flag stays true.
        if (prefabs == null)
        {
            prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
        }
        return Child(prefabs, name);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// A piece with a blank sprite and a collider one cell wide, which takes the taps.
    /// </summary>
    private static GameObject Piece<T>(string name) where T : CandyObject
    {
        GameObject piece = Prefab(name);
        // A 1 by 1 blank texture, with the rect covering its single pixel and the pivot at its
        // corner.
        piece.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        piece.AddComponent<BoxCollider>();
        piece.AddComponent<T>();
        return piece;
    }

    private static UIButton Button(GameObject popup, string name)
    {
        return Child(popup, name).AddComponent<UIButton>();
    }

    private static T Popup<T>(Action<T> fill) where T : IngamePopup
    {
        // Named after the popup type, such as "WinLevelPopup"; closeButton is set before fill
        // runs, so every popup has the Close button that Program presses.
        T popup = Prefab(typeof(T).Name).AddComponent<T>();
        popup.closeButton = Button(popup.gameObject, "Close");
        fill(popup);
        return popup;
    }
}
