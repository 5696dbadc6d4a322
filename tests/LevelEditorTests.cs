/*
 * Drives the level editor through its on-screen GUI. Each test presses buttons by label or by
 * pixel position and runs one engine frame per press. It then checks both the level in memory and
 * the Level.json file the editor writes under the persistent data path. The constructor builds the
 * editor with the scene's art prefabs and runs one frame, so every test starts from the editor's
 * starting level. The tests cover painting brushes, resizing the board, the row tools and tutorial
 * steps.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelEditorTests : EngineTest
{
    private readonly EditorGuiPet editor;

    public LevelEditorTests()
    {
        editor = Made<EditorGuiPet>(e => e.prefabs = GameScene.Art());
        // This frame runs the editor's start-up, so the level the tests read is in place before
        // the first assertion.
        Engine.Frame();
    }

    private LevelConfig Level
    {
        get { return (LevelConfig)editor.level; }
    }

    private string Saved
    {
        // The file is read again on every access, so each assertion sees what the editor last
        // wrote to disk.
        get { return File.ReadAllText(Path.Combine(Application.persistentDataPath, "Level.json")); }
    }

    private static void Press(string text)
    {
        // The frame that follows each press lets the editor handle the press before the caller
        // checks anything.
        GUI.Press(text);
        Engine.Frame();
    }

    private static void Press(float x, float y)
    {
        GUI.Press(new Vector2(x, y));
        Engine.Frame();
    }

    /// <summary>
    /// Presses the cell's middle (cells are 70 pixels, under the header).
    /// </summary>
    private static void PressCell(int x, int y)
    {
        // For example, cell (1, 2) is pressed at (105, 205): 1*70+35 across and 30+2*70+35 down.
        Press(x * 70 + 35, 30 + y * 70 + 35);
    }

    private void Paint(string brush, CellConfig expected)
    {
        Press(brush);
        PressCell(0, 0);
        string cell = JsonUtility.ToJson(expected);
        Assert.Equal(cell, JsonUtility.ToJson(Level.GetCell(0, 0)));
        Assert.Contains(cell, Saved);
    }

    [Fact]
    public void PaintsANewLevelThatPlays()
    {
        Assert.Equal(9, Level.rows.Count);
        // A new level is 9 by 9, with every cell available and holding a normal item.
        Assert.All(Level.rows, r => Assert.Equal(9, r.cells.Count(c => c.isAvalable && c.startItem == ItemKind.Normal)));
        var normal = new[] { "Normal", "NormalX2", "Harvest", "PetBox", "Balloon", "Diamond", "Obstacle", "StaticObstacle" };
        var special = new[] { "Bomb", "Key", "Lock", "Spring", "Cage", "EmptyCage", "Available", "Empty", "Default" };
        // The brush labels pair each normal kind with every ColorKind name, in kind order,
        // followed by the special brushes.
        Assert.Equal(normal.SelectMany(k => Enum.GetNames(typeof(ColorKind)).Select(c => k + " " + c)).Concat(special), editor.brushes.Select(b => b.text));

        Press("Bomb");
        PressCell(1, 2);
        Assert.Equal(ItemKind.Bomb, Level.GetCell(1, 2).startItem);
        Assert.Contains("\"startItem\":" + (int)ItemKind.Bomb, Saved);
        Assert.True(Level.version > 0);

        // Loading the painted level in editor mode and running two frames starts a game with a
        // Bomb in the painted cell.
        GameLogic game = GameScene.Load(Level, GameKind.Editor);
        Frames(2);
        Assert.True(game.gameStarted);
        Assert.IsType<Bomb>(game.GetCell(1, 2).candy);
    }

    [Fact]
    public void EachBrushKindChangesTheCellItsWay()
    {
        Level.GetCell(0, 0).cellKind = CellKind.Chocolate;
        // The expected configs leave cellKind at its default, so the Lock brush does not keep the
        // chocolate kind set above.
        Paint("Lock", new CellConfig { isAvalable = true, startItem = ItemKind.Lock, startColor = ColorKind.Random });
        // Cage toggles: the first press adds the cage and the second removes it, while the item
        // and colour stay as Lock left them.
        Paint("Cage", new CellConfig { isAvalable = true, startItem = ItemKind.Lock, startColor = ColorKind.Random, cage = true });
        Paint("Cage", new CellConfig { isAvalable = true, startItem = ItemKind.Lock, startColor = ColorKind.Random });
        // Available turns the availability flag off and keeps the item.
        Paint("Available", new CellConfig { startItem = ItemKind.Lock, startColor = ColorKind.Random });
        Level.GetCell(0, 0).cellKind = CellKind.Jelly;
        // A colour brush keeps the Jelly kind; Empty then clears only the item, and Default resets
        // the item, colour, availability and kind.
        Paint("Normal Red", new CellConfig { isAvalable = true, startItem = ItemKind.Normal, startColor = ColorKind.Red, cellKind = CellKind.Jelly });
        Paint("Empty", new CellConfig { isAvalable = true, startColor = ColorKind.Red, cellKind = CellKind.Jelly });
        Paint("Default", new CellConfig { isAvalable = true, startItem = ItemKind.Normal, startColor = ColorKind.Random });
    }

    [Fact]
    public void RowsAndColumnsChangeWithinTheirLimits()
    {
        Press("Row+");
        // Row+ appends a tenth row whose index is 9 and which holds a full row of 9 cells.
        Assert.Equal(10, Level.numberOfRows);
        Assert.Equal((9, 9), (Level.rows[9].index, Level.rows[9].cells.Count));
        Press("Row-");
        Press("Row-");
        // Two Row- presses from 10 rows leave 8, and numberOfRows follows the list.
        Assert.Equal(8, Level.rows.Count);
        Assert.Equal(8, Level.numberOfRows);

        Press("Options");
        Press("EditorNumberOfColumns +");
        // With 9 cells per row, + still gives 9 columns; - then gives 8, and the saved file
        // records it.
        Assert.Equal(9, Level.numberOfColumns);
        Press("EditorNumberOfColumns -");
        Assert.Equal(8, Level.numberOfColumns);
        Assert.Contains("\"numberOfColumns\":8", Saved);
        Press("Row+");
        Press("EditorNumberOfColumns +");
        // After further edits the saved file is exactly the level's JSON.
        Assert.Equal(JsonUtility.ToJson(Level), Saved);
        Press("Palette");
        Press("Bomb");
        // Half-size cells leave the ninth column beside the palette.
        editor.cellScale = 0.5f;
        // The press lands 8*35+17 = 297 across and 30+8*35+17 = 327 down, which is cell (8, 8) at
        // 35-pixel cells.
        Press(8 * 35 + 17, 30 + 8 * 35 + 17);
        Assert.Equal(ItemKind.Bomb, Level.GetCell(8, 8).startItem);
        Press("Options");
        editor.OnLevelChanged(editor.CreateNewLevel(2, 1));
        Press("EditorNumberOfColumns -");
        Assert.Equal(1, Level.numberOfColumns);
    }

    [Fact]
    public void RowButtonsRandomizeClearAndResetTheirRow()
    {
        Press("Shift");
        // The row's R, C and ? buttons stand past the last column, a quarter of a cell down.
        Action<int> button = i => Press(70 * (9.5f + 0.5f * i) + 5, 30 + 70 * 2.25f + 5);
        // For i = 0 the press lands at 70*9.5+5 = 670 across and 30+157.5+5 = 192.5 down, which is
        // on row 2.
        button(0);
        // R gives row 2 colours from 1 to numberOfColours and leaves row 1 uncoloured.
        Assert.All(Level.rows[2].cells, c => Assert.InRange((int)c.startColor, 1, Level.numberOfColours));
        Assert.All(Level.rows[1].cells, c => Assert.Equal(ColorKind.None, c.startColor));
        button(1);
        // C clears row 2's items, and ? then sets every colour in the row to Random.
        Assert.All(Level.rows[2].cells, c => Assert.Equal(ItemKind.None, c.startItem));
        button(2);
        Assert.All(Level.rows[2].cells, c => Assert.Equal(ColorKind.Random, c.startColor));
        Assert.Contains("\"startColor\":" + (int)ColorKind.Random, Saved);

        Press(">");
        Press("^");
        // > moves the board offset to X = 1, while Y stays at 0 after ^.
        Assert.Equal(1, Level.offsetX);
        Assert.Equal(0, Level.offsetY);
    }

    [Fact]
    public void TutorialStepsFollowTheBoardAndKeepTheirToggles()
    {
        editor.currentMode = LevelEditorMode.Tutorial;
        // In tutorial mode Row- still shrinks the board and each + adds a step; the two new steps
        // serialize identically.
        Press("Row-");
        Press("+");
        Press("+");
        string step = JsonUtility.ToJson(Level.tutorial[0]);
        Assert.Contains("\"tutorial\":[" + step + "," + step + "]", Saved);
        Press("2");
        // With step 2 selected, the press at (35, 65) falls on cell (0, 0) and turns its
        // visibility on.
        Press(35, 65);
        Assert.True(Level.tutorial[1].rows[0].cells[0].isVisible);
        Assert.Contains("\"isVisible\":true", Saved);
        Press("-");
        // - removes a step, and the saved file loses the visibility toggle.
        Assert.DoesNotContain("\"isVisible\":true", Saved);
        // The selected step is gone: no toggles until one is selected.
        Press(35, 65);
        Assert.Single(Level.tutorial);
        // The remaining step matches the board: 8 rows after Row-, with 9 cells each.
        Assert.Equal(8, Level.tutorial[0].rows.Count);
        Assert.All(Level.tutorial[0].rows, r => Assert.Equal(9, r.cells.Count));
        Assert.DoesNotContain("\"isVisible\":true", JsonUtility.ToJson(Level));
        Press("1");
        // At 60+70+25 = 155 down, the press falls on row 1, cell 0 of step 1 and sets canMove,
        // while visibility stays off.
        Press(35, 60 + 70 + 25);
        TutorialCell cell = Level.tutorial[0].rows[1].cells[0];
        Assert.Equal((false, true), (cell.isVisible, cell.canMove));
        Assert.DoesNotContain("\"isVisible\":true", Saved);
    }
}
