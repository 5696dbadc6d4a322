using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public enum BrushKind
{
	None, Candy, Cage, Available, Empty, Default
}

public enum LevelEditorMode
{
	Palette, Shift, Options, Tutorial
}

/// <summary>
/// The level editor's window, drawn from OnGUI: a button for each mode the editor allows and the
/// main buttons, then the mode's view (the cells with the palette of brushes, the cells with the
/// row buttons, the level's options, or the tutorial's steps over the cells). A mode the buttons
/// leave out is set on the scene's editor.
/// </summary>
public abstract class EditorGui : MonoBehaviour
{
	protected const int headerLine = 30;

	public GamePrefabs prefabs;
	/// <summary>
	/// The level edited; a new one when the scene gives none.
	/// </summary>
	public LevelConfigAbstract level;
	public LevelEditorMode currentMode;
	/// <summary>
	/// 1 draws a cell 70 pixels wide.
	/// </summary>
	public float cellScale = 1;
	public GUIContent[] brushes;
	
	protected List<BrushKind> brushKinds;
	protected List<ColorKind> brushColors;
	protected List<ItemKind> brushCandies;
	protected int currentBrushIndex;
	protected Vector2 scrollPosition;
	protected int tutorialStep;
	protected string[] tutorialNames;
	/// <summary>
	/// Keeps the level: stamps its version, then writes it to its file under the data folder.
	/// </summary>
	protected Action save;
	private readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

	protected BrushKind currentBrush { get { return brushKinds[currentBrushIndex]; } }
	protected ItemKind currentBrushCandy { get { return brushCandies[currentBrushIndex]; } }
	protected ColorKind currentBrushColor { get { return brushColors[currentBrushIndex]; } }

	void Awake()
	{
		The.editorGui = this;
		save = () => {
			level.BeforeSave();
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(Path.Combine(Application.persistentDataPath, level.name + ".json"), level.Serialize());
		};
	}

	void Start()
	{
		OnLevelChanged(level ?? CreateNewLevel());
		FillBushes();
	}

	void OnGUI()
	{
		GUILayout.BeginHorizontal();
		foreach (LevelEditorMode mode in GetAllowedEditorModes())
		{
			if (GUILayout.Button(mode.ToString()))
				currentMode = mode;
		}
		DrawMainButtons();
		GUILayout.EndHorizontal();
		if (currentMode == LevelEditorMode.Options)
		{
			Choose(ref level.WinCondition, All<WinCondition>());
			IntField("MoveLimit", ref level.MoveLimit, NotNegative);
			IntField("TimeLimit", ref level.TimeLimit, NotNegative);
			IntField("TargetScore", ref level.TargetScore, NotNegative);
			EditOptionCustom();
			EditOptionsPostCustom();
			return;
		}
		if (currentMode == LevelEditorMode.Tutorial)
			DrawTutorialHeader();
		EditCells(new Vector2(Screen.width, Screen.height), currentMode == LevelEditorMode.Tutorial ? 2 * headerLine : headerLine);
	}

	public virtual void OnLevelChanged(LevelConfigAbstract level)
	{
		this.level = level;
	}

	#region Brushes

	/// <summary>
	/// A brush that paints the candy of that colour on a cell, or does what its kind says; its name
	/// tells the candy (or the kind), and the colour when withColor.
	/// </summary>
	protected void AddBrush(List<GUIContent> result, Texture2D texture, BrushKind brushKind, ItemKind candy, ColorKind color, bool withColor)
	{
		string name = brushKind == BrushKind.Candy ? candy.ToString() : brushKind.ToString();
		result.Add(new GUIContent(withColor ? name + " " + color : name, texture));
		brushKinds.Add(brushKind);
		brushCandies.Add(candy);
		brushColors.Add(color);
	}

	protected void AddBrush(List<GUIContent> result, GameObject prefab, BrushKind brushKind, ItemKind candy, ColorKind color, bool withColor)
	{
		AddBrush(result, GetTexture(() => prefab, brushKind + "x" + candy), brushKind, candy, color, withColor);
	}

	/// <summary>
	/// The picture of a prefab, made once a key: the custom one, else its sprite's texture.
	/// </summary>
	protected Texture2D GetTexture(Func<GameObject> getPrefab, string key)
	{
		Texture2D texture;
		if (!textures.TryGetValue(key, out texture))
		{
			GameObject prefab = getPrefab();
			SpriteRenderer sprite = prefab != null ? prefab.GetComponentInChildren<SpriteRenderer>(true) : null;
			texture = CustomGetTexture2D(prefab) ?? (sprite != null ? sprite.sprite.texture : null);
			textures[key] = texture;
		}
		return texture;
	}

	/// <summary>
	/// The brushes in rows of paletteHight cells at the right of the window, under the header.
	/// </summary>
	protected void DrawPalette(int cellSize, int paletteWidth, int paletteHight, Vector2 rectSize)
	{
		int rows = (brushes.Length + paletteHight - 1) / paletteHight;
		currentBrushIndex = GUI.SelectionGrid(new Rect(rectSize.x - paletteWidth, headerLine, paletteWidth, rows * cellSize), currentBrushIndex, brushes, paletteHight);
	}

	/// <summary>
	/// Whether a candy of that kind, put at x, y, stays on the board.
	/// </summary>
	protected bool CheckItem(int x, int y, ItemKind kind)
	{
		int width;
		int height;
		CandyHelper.GetCandyDimensions(kind, out width, out height);
		return (x + width <= GetNumberOfColumnsForRow(y)) && (y + height <= currentSection.numberOfRows);
	}

	#endregion

	#region Rows

	protected void RandomizeRow(int y, int numberOfColours)
	{
		foreach (CellConfig cell in currentSection.rows[y].cells)
		{
			cell.startItem = ItemKind.Normal;
			cell.startColor = (ColorKind)UnityEngine.Random.Range(1, numberOfColours + 1);
		}
	}

	protected void ClearRow(int y)
	{
		foreach (CellConfig cell in currentSection.rows[y].cells)
			cell.Clear();
	}

	protected void SetDefaultRow(int y)
	{
		currentSection.rows[y] = new Row(y, GetNumberOfColumnsForRow(y));
	}

	/// <summary>
	/// Under the rows: moves the section on the level by a cell left or right, and up or down
	/// unless its height is fixed.
	/// </summary>
	protected void ShiftButtons(int cellSize)
	{
		string[] arrows = { "<", ">", "^", "v" };
		for (int i = 0; i < (FixedHeight() ? 2 : 4); i++)
		{
			if (GUI.Button(new Rect(i * 32, currentSection.numberOfRows * cellSize, 32, 32), arrows[i]))
			{
				int step = (i % 2 == 0) ? -1 : 1;
				if (i < 2)
					currentSection.offsetX += step;
				else
					currentSection.offsetY += step;
				save();
			}
		}
	}

	#endregion

	#region Options

	/// <summary>
	/// The value with a button to take one off and one to add one (named after the field); fix keeps
	/// it in its range. A change is saved.
	/// </summary>
	protected void IntField(string name, ref int value, Func<int, int> fix)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label(name + ": " + value);
		int changed = value;
		if (GUILayout.Button(name + " -"))
			changed--;
		if (GUILayout.Button(name + " +"))
			changed++;
		GUILayout.EndHorizontal();
		changed = fix(changed);
		if (changed != value)
		{
			value = changed;
			save();
		}
	}

	protected void EditItemCount(string name, List<ItemCount> items)
	{
		EditList(name, items, (item, key) => EditItem(key, ref item.ItemKind, GetAllowedItemKindsForTarget(), ref item.Color, ref item.Count));
	}

	protected void EditItemGenerator(string name, List<ItemGeneratorConfig> items)
	{
		EditList(name, items, (item, key) => {
			EditItem(key, ref item.ItemKind, All<ItemKind>(), ref item.ColorKind, ref item.Count);
			IntField(key + " Interval", ref item.Interval, x => Mathf.Max(1, x));
		});
	}

	private void EditItem(string key, ref ItemKind kind, List<ItemKind> kinds, ref ColorKind color, ref int count)
	{
		Choose(ref kind, kinds);
		if (HasColor(kind))
			Choose(ref color, All<ColorKind>());
		IntField(key + " Count", ref count, NotNegative);
	}

	/// <summary>
	/// Each item on a line (named by the list's name and its index) with a button that removes it,
	/// then a button that adds one.
	/// </summary>
	private void EditList<T>(string name, List<T> items, Action<T, string> edit) where T : new()
	{
		GUILayout.Label(name);
		for (int i = 0; i < items.Count; i++)
		{
			GUILayout.BeginHorizontal();
			edit(items[i], name + i);
			if (GUILayout.Button(name + i + " -"))
			{
				items.RemoveAt(i);
				save();
			}
			GUILayout.EndHorizontal();
		}
		if (GUILayout.Button(name + " +"))
		{
			items.Add(new T());
			save();
		}
	}

	private void Choose<T>(ref T value, List<T> values)
	{
		int chosen = GUILayout.SelectionGrid(values.IndexOf(value), values.Select(v => v.ToString()).ToArray(), values.Count);
		if ((chosen >= 0) && !values[chosen].Equals(value))
		{
			value = values[chosen];
			save();
		}
	}

	private static List<T> All<T>()
	{
		return Enum.GetValues(typeof(T)).Cast<T>().ToList();
	}

	private static int NotNegative(int value)
	{
		return Mathf.Max(0, value);
	}

	#endregion

	#region Level kind

	protected abstract Section currentSection { get; }
	public abstract int MaxNumberOfColumns { get; }
	public abstract LevelConfigAbstract CreateNewLevel(int rows = 9, int columns = 9);
	public abstract List<ItemKind> GetAllowedItemKindsForTarget();
	protected abstract List<LevelEditorMode> GetAllowedEditorModes();
	protected abstract void FillBushes();
	protected abstract bool HasColor(ItemKind itemKind);
	protected abstract Texture2D CustomGetTexture2D(GameObject gameObject);
	protected abstract void DrawMainButtons();
	protected abstract void DrawTutorialHeader();
	protected abstract void EditCells(Vector2 rectSize, int headerSize);
	protected abstract void EditOptionCustom();
	protected abstract void EditOptionsPostCustom();
	protected abstract int GetNumberOfColumnsForRow(int row);
	protected abstract bool FixedHeight();

	#endregion
}
