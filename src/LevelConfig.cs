using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// A level of the tile game: its cells row by row (row 0 on top), its colours, targets and item
/// generators, and its tutorial.
/// </summary>
public class LevelConfig : LevelConfigAbstract
{
    public int numberOfColumns = 9;
    public int numberOfRows = 9;
    public int numberOfColours = 5;
    public List<Row> rows = new List<Row>();
    public List<ItemCount> TargetCandies = new List<ItemCount>();
    public List<ItemGeneratorConfig> ItemGenerator = new List<ItemGeneratorConfig>();
    public bool generateNormalCandies = true;
    public List<TutorialStep> tutorial;
    public int offsetX;
    public int offsetY;

    public int MaxSize
    {
        get { return Mathf.Max(numberOfColumns, numberOfRows); }
    }

    public CellConfig GetCell(int x, int y)
    {
        return rows[y].cells[x];
    }

    /// <summary>
    /// Fixes the level before play: the rules of CheckAndFix, colours kept within the prefabs' range,
    /// and rows and cells made up to the level's size with empty, closed cells.
    /// </summary>
    public void Check()
    {
        CheckAndFix();
        numberOfColours = Mathf.Clamp(numberOfColours, 1, (int)ColorKind.Random - 1);
        while (rows.Count < numberOfRows)
        {
            rows.Add(new Row { index = rows.Count });
        }
        foreach (Row row in rows)
        {
            while (row.cells.Count < numberOfColumns)
            {
                row.cells.Add(new CellConfig());
            }
        }
    }

    /// <summary>
    /// Whether the piece is of a kind and colour that one of the targets counts (the level's own
    /// targets when none are given).
    /// </summary>
    public bool FitTarget(CandyObject candy, List<ItemCount> targets)
    {
        foreach (ItemCount target in targets ?? TargetCandies)
        {
            if (candy.Fit(target))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// One star at the target score, two at one and a half times, three at twice.
    /// </summary>
    public override int GetNeededScoreFor(int stars)
    {
        return TargetScore * (stars + 1) / 2;
    }

    public override string GetLostTargetText(LostCondition lostCondition)
    {
        return Localization.Get("Lost" + lostCondition);
    }

    public override string GetShortTargetText()
    {
        int count = 0;
        foreach (ItemCount target in TargetCandies)
        {
            count += Mathf.Max(0, target.Count);
        }
        return string.Format(Localization.Get("ShortTarget" + WinCondition), TargetScore, count);
    }

    public override string GetFullTargetText()
    {
        string limit = IsMoveLimit ? string.Format(Localization.Get("LimitMoves"), GetMoveLimit()) : string.Format(Localization.Get("LimitTime"), GetTimeLimit());
        return GetShortTargetText() + " " + limit;
    }

    /// <summary>
    /// Rows shorter than the column count get default cells at their end.
    /// </summary>
    public override void BeforeSave()
    {
        base.BeforeSave();
        foreach (Row row in rows)
        {
            row.cells.AddRange(new Row(row.index, numberOfColumns - row.cells.Count).cells);
        }
    }

    public override string Serialize()
    {
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// Changes with the size and the cells, and with nothing else.
    /// </summary>
    public override string GetStructureHash()
    {
        var structure = new StringBuilder(numberOfColumns + "x" + numberOfRows);
        foreach (Row row in rows)
        {
            structure.Append(JsonUtility.ToJson(row));
        }
        return System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(structure.ToString())));
    }
}

[System.Serializable]
public class TutorialStep
{
    public List<TutorialRow> rows = new List<TutorialRow>();
}

[System.Serializable]
public class TutorialRow
{
    public List<TutorialCell> cells = new List<TutorialCell>();
}

[System.Serializable]
public class TutorialCell
{
    public bool isVisible;
    public bool canMove;
}
