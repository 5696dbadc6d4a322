/*
 * Provides the level editor for the pet game mode, a grid of cells of uniform width stored in a
 * LevelConfig that is held in level2 and re-bound whenever the editor's level changes. FillBushes
 * builds the palette of brushes, and EditCells draws every cell in layers. In Palette mode
 * EditCells applies the selected brush through PainCell; in Shift mode it offers per-row buttons.
 * Each edit calls save right after changing the level. AddRow and RemoveRow act on the section
 * returned by currentSection, which is an object this editor creates itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class EditorGuiPet : EditorGui
{
	#region Properties
	
	/// <summary>
	/// Set only by OnLevelChanged. It is null until then, or if the level passed in is not a
	/// LevelConfig, and most drawing methods read it without a null check.
	/// </summary>
	internal LevelConfig level2;
	
	#endregion
	
	#region HierarchyData
	
	/// <summary>
	/// A Section that belongs to this editor. AddRow, RemoveRow and the tutorial step builder read
	/// and change this object rather than level2.
	/// </summary>
	private Section section = new Section();
	protected override Section currentSection { get { return this.section; } }
	
	#endregion
	
	#region Init
	
	/// <summary>
	/// Builds the brush list in a fixed order. First comes one Candy brush for each pair of the
	/// eight normal kinds and every ColorKind value. Next come the four special kinds with a random
	/// colour, then the cage, empty cage, availability, empty and default brushes.
	/// </summary>
	protected override void FillBushes()
	{
		var result = new List<GUIContent>();
		this.brushKinds = new List<BrushKind>();
		this.brushColors = new List<ColorKind>();
		this.brushCandies = new List<ItemKind>();
		
		List<ItemKind> normalKinds = new List<ItemKind>
		{
			ItemKind.Normal, ItemKind.NormalX2, ItemKind.Harvest, ItemKind.PetBox, ItemKind.Balloon,
			ItemKind.Diamond, ItemKind.Obstacle, ItemKind.StaticObstacle,
		};
		foreach (var normalKind in normalKinds)
			foreach (ColorKind colorKind in System.Enum.GetValues(typeof(ColorKind)))
				AddBrush(result, GetEditorTexture(normalKind, colorKind), BrushKind.Candy, normalKind, colorKind, true);
		
		List<ItemKind> specialKinds =	new List<ItemKind> { ItemKind.Bomb, ItemKind.Key, ItemKind.Lock, ItemKind.Spring };
		foreach (ItemKind specialKind in specialKinds)
			AddBrush(result, prefabs.GetPrefab(specialKind, ColorKind.Random), BrushKind.Candy, specialKind, ColorKind.Random, false);
		
		AddBrush(result, prefabs.cage, BrushKind.Cage, ItemKind.None, ColorKind.Random, false);
		AddBrush(result, prefabs.emptyCage, BrushKind.Candy, ItemKind.EmptyCage, ColorKind.Random, false);
		AddBrush(result, prefabs.available, BrushKind.Available, ItemKind.None, ColorKind.Random, false);
		// The Empty and Default brushes pass a null texture, so their buttons show no image.
		AddBrush(result, (Texture2D)null, BrushKind.Empty, ItemKind.None, ColorKind.Random, false);
		AddBrush(result, (Texture2D)null, BrushKind.Default, ItemKind.None, ColorKind.Random, false);
		this.brushes = result.ToArray();
	}

	/// <summary>
	/// Applies one brush to a cell. Every brush except Available also marks the cell as available,
	/// even when the brush kind falls through to the error branch.
	/// </summary>
	private void PainCell(CellConfig cell, BrushKind brush, ItemKind candy, ColorKind color)
	{
		// Available only flips walkability and leaves the cell's item, colour and cage untouched.
		if (brush == BrushKind.Available)
			cell.isAvalable = !cell.isAvalable;
		else
		{
			cell.isAvalable = true;
			switch (brush)
			{
			case BrushKind.None:
				cell.Clear();
				break;
			case BrushKind.Empty:
				cell.startItem = ItemKind.None;
				break;
			case BrushKind.Cage:
				cell.cage = !cell.cage;
				break;
			case BrushKind.Candy:
				cell.startItem = candy;
				cell.startColor = color;

				// A cell kind that sits over candy is reset to Normal when a candy is painted into
				// it.
				if (cell.IsCellOverCandy())
				{	cell.cellKind = CellKind.Normal;
				}
				break;
			case BrushKind.Default:
				// Clear runs first, so Default wipes cage and cell kind before setting a normal
				// item of random colour.
				cell.Clear();
				cell.startItem = ItemKind.Normal;
				cell.startColor = ColorKind.Random;
				break;
			default:
				Debug.LogError("Unknown currentBrush " + brush);
				break;
			}
		}
	}
	#endregion
	
	#region Editor

	protected override void EditOptionCustom()
	{
		// Keeps the width between 1 and 9 columns, so typing 12 stores 9 and typing 0 stores 1.
		IntField("EditorNumberOfColumns", ref this.level2.numberOfColumns, (x) => { return Mathf.Clamp(x, 1, 9); });
		return;
	}


	protected override bool HasColor(ItemKind itemKind)
	{
		// Only these three kinds are treated as having a colour.
		return (itemKind == ItemKind.Normal) || (itemKind == ItemKind.Bomb) || (itemKind == ItemKind.Harvest);
	}
	
	protected override void DrawTutorialHeader()
	{
		if (this.level2.tutorial == null)
			this.level2.tutorial = new List<TutorialStep>();
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("+"))
		{
			// A new step gets one TutorialCell per grid position, using the row count of
			// currentSection and the width of level2 at the moment of the click.
			var tutorialStep = new TutorialStep() {
				rows = new List<TutorialRow>()
			};
			for (int y = 0; y < this.currentSection.numberOfRows; y++)
			{
				int columnsForRow = this.GetNumberOfColumnsForRow(y);
				var row = new TutorialRow() {
					cells = new List<TutorialCell>(columnsForRow)
				};
				for (int x = 0; x < columnsForRow; x++)
					row.cells.Add(new TutorialCell());
				tutorialStep.rows.Add(row);
			}
			this.level2.tutorial.Add(tutorialStep);
			this.save.Invoke();
		}
		if (GUILayout.Button("-"))
		{
			// Pressing "-" with no steps removes nothing but still saves.
			if (this.level2.tutorial.Count > 0)
				this.level2.tutorial.RemoveAt(this.level2.tutorial.Count - 1);
			this.save.Invoke();
		}
		// Labels are rebuilt only when the step count changes, numbered from 1. With three steps
		// the labels are "1", "2" and "3", shown in a single row because the column count equals
		// the label count.
		if ((this.tutorialNames == null) || (this.tutorialNames.Length != this.level2.tutorial.Count))
		{
			this.tutorialNames = new string[this.level2.tutorial.Count];
			for (int i = 0; i < this.level2.tutorial.Count; i++)
				this.tutorialNames[i] = string.Format("{0}", i + 1);
		}
		this.tutorialStep = GUILayout.SelectionGrid(this.tutorialStep, this.tutorialNames, this.tutorialNames.Length);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}
	
	protected override void EditOptionsPostCustom()
	{
		EditItemCount("TargetCandies", this.level2.TargetCandies);
		EditItemGenerator("ItemGenerator", this.level2.ItemGenerator);
	}

	public override List<ItemKind> GetAllowedItemKindsForTarget()
	{
		List<ItemKind> allowedItemKinds = new List<ItemKind>();
		allowedItemKinds.Add(ItemKind.None);
		allowedItemKinds.Add(ItemKind.Normal);
		allowedItemKinds.Add(ItemKind.NormalX2);
		allowedItemKinds.Add(ItemKind.Harvest);
		allowedItemKinds.Add(ItemKind.Bomb);
		return allowedItemKinds;
	}

	/// <summary>
	/// The caller owns the new "Level" GameObject. Every cell starts available with a Normal item,
	/// and a call with no arguments gives a 9 by 9 grid.
	/// </summary>
	public override LevelConfigAbstract CreateNewLevel(int rows = 9, int columns = 9)
	{
		var levelGameObject = new GameObject("Level");
		LevelConfig newLevel = levelGameObject.AddComponent<LevelConfig>();
		newLevel.numberOfColumns = columns;
		newLevel.numberOfRows = rows;
		newLevel.rows = new List<Row>();
		for (int i = 0; i < rows; i++) {
			var r = new Row { cells = new List<CellConfig>() }; 
			for (int j = 0; j < columns; j++) {
				var cell = new CellConfig { isAvalable = true, startItem = ItemKind.Normal };
				r.cells.Add(cell);
			} 
			newLevel.rows.Add(r);
		}

		return newLevel;
	}

	protected override void EditCells(Vector2 rectSize, int headerSize)
	{
		// With a cellScale of 0.5, cellSize is 35 and the palette reserves 35 * 7 = 245 pixels.
		int cellSize = Mathf.RoundToInt(70 * this.cellScale);
		int paletteHight = 7; // number of cells in vertical palette
		int paletteWidth = cellSize * paletteHight; // palette width limit

		if (this.currentMode == LevelEditorMode.Palette)
		{
			this.DrawPalette(cellSize, paletteWidth, paletteHight, rectSize);
			// In Palette mode the scroll view is narrowed by the palette width. The other branch
			// widens the content by 1.5 cells to make room for the row buttons.
			this.scrollPosition = GUI.BeginScrollView(new Rect(0, headerSize, rectSize.x - paletteWidth, rectSize.y - headerSize), 
			                                          this.scrollPosition, 
			                                          new Rect(0, 0, this.MaxNumberOfColumns * cellSize, this.level2.numberOfRows * cellSize));
		}
		else
			this.scrollPosition = GUI.BeginScrollView(new Rect(0, headerSize, rectSize.x, rectSize.y - headerSize), 
			                                          this.scrollPosition, 
			                                          new Rect(0, 0, (this.MaxNumberOfColumns + 1.5f) * cellSize, this.level2.numberOfRows * cellSize));
		
	
		if (this.currentMode == LevelEditorMode.Shift)
			this.ShiftButtons(cellSize);
		
		for (int y = 0; y < this.level2.numberOfRows; y++)
		{
			int columNuber = this.GetNumberOfColumnsForRow(y);
			if (this.currentMode == LevelEditorMode.Shift)
				this.RowButtons(this.MaxNumberOfColumns, cellSize, y);
			
			for (int x = 0; x < columNuber; x++)
			{
				CellConfig cell = this.level2.GetCell(x, y);
				int left = x * cellSize;
				int top = y * cellSize;
				// текстура для ячейки
				Texture2D cellTexture = this.GetTexture(() => {return this.prefabs.GetPrefab(cell.cellKind, true); }, string.Format("{0}x{1}x{2}x{3}xJelly", cell.startItem, cell.startColor, cell.cellKind, this.currentMode));
				Texture2D itemTexture = GetEditorTexture(cell.startItem, cell.startColor);
				Texture2D cageTexture = this.GetTexture(() => {return this.prefabs.cage; }, "cage");
				
				Color oldBackgroundColor = GUI.backgroundColor;
				// A clear background makes the cell buttons invisible so the textures underneath
				// show through. The old colour is restored at the end of each cell.
				GUI.backgroundColor = Color.clear;

				Rect cellRect = new Rect(left, top, cellSize, cellSize);
				if (cell.isAvalable)
				{
					int sizeX;
					int sizeY;
					CandyHelper.GetCandyDimensions(cell.startItem, out sizeX, out sizeY);

					// Layers are drawn from the back. The background tile comes first, then the
					// cell texture and the item in the order set by IsJellyOverCandy, and the cage
					// last.
					GUI.Label(cellRect, new GUIContent(this.GetTexture(() => {return this.prefabs.corners.corners[15].variants[0]; }, "back")));

					bool isJellyOverCandy = cell.IsJellyOverCandy();
					if (!isJellyOverCandy)
					{
						GUI.Label(cellRect, new GUIContent(cellTexture));
					}			

					if (!cell.IsCellOverCandy())
					{
						// The item label spans sizeX by sizeY cells from this cell's corner, so a
						// 2 by 1 candy covers this cell and the one to its right.
						GUI.Label(new Rect(left, top, cellSize * sizeX, cellSize * sizeY), new GUIContent(itemTexture));
					}
					if (isJellyOverCandy)
					{
						GUI.Label(cellRect, new GUIContent(cellTexture));
					}			

					// если есть конфета под решеткой, её надо нарисовать последней
					if (cell.cage)
					{
						GUI.Label(cellRect, new GUIContent(cageTexture));
					}
				}
				// если ячейка не проходима - рисуем одну клетку
				else
					if (cell.isPassable)
				{
					GUI.Label(cellRect, new GUIContent(this.GetTexture(() => {return this.prefabs.passable;}, "passable")));
				}
				else
				{
					GUI.Label(cellRect, new GUIContent(this.GetTexture(() => {return this.prefabs.notPassable;}, "notpassable")));
				}
				
				if (this.currentMode == LevelEditorMode.Palette)
				{
					if (GUI.Button(new Rect(left, top, cellSize, cellSize), string.Empty) 
					    && ((this.currentBrush != BrushKind.Candy) || this.CheckItem(x, y, currentBrushCandy)) )
					{						
						this.PainCell(cell, this.currentBrush, this.currentBrushCandy, this.currentBrushColor);
						this.save.Invoke();
					}
				}
				else if (this.currentMode == LevelEditorMode.Tutorial)
					this.TutorialEditor(oldBackgroundColor, y, x, cell ,left, top, cellSize);
				
				GUI.backgroundColor = oldBackgroundColor;
			}
		}
		
		GUI.EndScrollView();
	}
	
	#endregion
	protected override List<LevelEditorMode> GetAllowedEditorModes()
	{
		List<LevelEditorMode> allowedModes = new List<LevelEditorMode>();
		allowedModes.Add(LevelEditorMode.Palette);
		allowedModes.Add(LevelEditorMode.Shift);
		allowedModes.Add(LevelEditorMode.Options);
		return allowedModes;
	}
	protected override void DrawMainButtons()
	{
		if (GUILayout.Button("Row+"))
		{	AddRow();			
			save.Invoke();
		}
		if (GUILayout.Button("Row-"))
		{	RemoveRow();
			save.Invoke();
		}
	}

	// зная тип рисуем картинку
	Texture2D GetEditorTexture(ItemKind kind, ColorKind color)
	{
		// Uses the dedicated editor texture when one exists. Otherwise it renders the prefab
		// through GetTexture, cached under a key like "Normal" + "x" + colour.
		Texture2D result = prefabs.GetEditorTexture(kind, color);
		if (result != null)
		{	return result;
		}
		GameObject prefab = prefabs.GetPrefab(kind, color);
		Texture2D candyTexture = this.GetTexture(() => {return prefab;}, kind.ToString() + "x" + color.ToString());
		return candyTexture;
	}


	public override void OnLevelChanged(LevelConfigAbstract level1)
	{
		// The base handler runs before level2 is re-bound, so anything it triggers still sees the
		// previous level2.
		base.OnLevelChanged(level1);
		this.level2 = level1 as LevelConfig;
	}
	
	protected override int GetNumberOfColumnsForRow(int row)
	{
		// Every row has the same width in this mode.
		return level2.numberOfColumns;
	}
	
	protected override bool FixedHeight()
	{
		return true;
	}
	
	#region Rows
	
	public void AddRow()
	{
		// Row receives the current row count as its index and the section's column count as its
		// width.
		var row = new Row(this.currentSection.rows.Count, this.currentSection.numberOfColumns);
		
		this.currentSection.rows.Add(row);
		this.currentSection.numberOfRows++;
	}
	
	public void RemoveRow()
	{
		// Both the list and the counter must be above zero, so neither can go negative.
		if ((this.currentSection.rows.Count > 0) && (this.currentSection.numberOfRows > 0))
		{
			this.currentSection.rows.RemoveAt(this.currentSection.rows.Count - 1);
			this.currentSection.numberOfRows--;
		}
	}
	
	#endregion
	
	#region Common	
	
	public override	int MaxNumberOfColumns
	{ 	get 
		{
			return level2.numberOfColumns; 
		}
	}
	
	#endregion
	
	#region Custom functions
	
	/// <summary>
	/// Always returns null.
	/// </summary>
	protected override Texture2D CustomGetTexture2D(GameObject gameObject)
	{
		return null;
	}
	
	protected void RowButtons(int columnCount, int cellSize, int y)
	{
		// The three 32-pixel buttons sit 0.5, 1 and 1.5 cells past the last column. With 9 columns
		// and a cellSize of 70 they start at x = 665, 700 and 735.
		if (GUI.Button(new Rect(cellSize * (columnCount + 0.5f), cellSize * (y + 0.25f), 32, 32), "R"))
		{	this.RandomizeRow(y, level2.numberOfColours);
			this.save.Invoke();
		}
		if (GUI.Button(new Rect(cellSize * (columnCount + 1), cellSize * (y + 0.25f), 32, 32), "C"))
		{	this.ClearRow(y);
			this.save.Invoke();
		}
		if (GUI.Button(new Rect(cellSize * (columnCount + 1.5f), cellSize * (y + 0.25f), 32, 32), "?"))
		{	this.SetDefaultRow(y);
			this.save.Invoke();
		}
	}


	protected void TutorialEditor(Color originalColor, int y, int x, CellConfig cell, int left, int top, int cellSize)
	{
		// Restores the real background colour so the toggles are visible over the transparent cell
		// buttons.
		GUI.backgroundColor = originalColor;
		// The bounds checks skip cells that a step does not cover, for example after the grid grew
		// once the step was created.
		if ((this.tutorialStep < this.level2.tutorial.Count) 
		    && (this.level2.tutorial[this.tutorialStep].rows.Count > y) 
		    && (this.level2.tutorial[this.tutorialStep].rows[y].cells.Count > x))
		{
			Rect fieldCoords;
			TutorialCell tutorialCell = this.level2.tutorial[tutorialStep].rows[y].cells[x];

			if (cell.isAvalable)
			{
				
				fieldCoords = new Rect(left, top, cellSize, 15);
				// The second toggle is drawn 20 pixels below the first.
				top += 20;
				bool isVisible = GUI.Toggle(fieldCoords, tutorialCell.isVisible, "visible");
				if (tutorialCell.isVisible != isVisible)
				{
					tutorialCell.isVisible = isVisible;
					// Saves only when the toggle value actually changed.
					this.save();
				}
				
				fieldCoords = new Rect(left, top, cellSize, 15);
				bool canMove = GUI.Toggle(fieldCoords, tutorialCell.canMove, "can move");
				if (tutorialCell.canMove != canMove)
				{
					tutorialCell.canMove = canMove;
					this.save();
				}
				
			}
		}
	}
	
	#endregion
}
