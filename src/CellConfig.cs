using System;
using System.Collections.Generic;

/// <summary>
/// One cell of a level as the editor makes it.
/// </summary>
[Serializable]
public class CellConfig
{
    public bool isAvalable;
    public bool isPassable;
    public ItemKind startItem;
    public ColorKind startColor;
    public CellKind cellKind;
    public bool cage;

    public void Clear()
    {
        isPassable = false;
        startItem = ItemKind.None;
        startColor = ColorKind.None;
        cellKind = CellKind.Normal;
        cage = false;
    }

    /// <summary>
    /// The cell hides whatever would stand on it.
    /// </summary>
    public bool IsCellOverCandy()
    {
        return cellKind == CellKind.Chocolate;
    }

    /// <summary>
    /// The cell's layer is drawn over the piece instead of under it.
    /// </summary>
    public bool IsJellyOverCandy()
    {
        return cellKind == CellKind.MovingJelly;
    }
}

[Serializable]
public class Row
{
    public int index;
    public List<CellConfig> cells = new List<CellConfig>();

    public Row()
    {
    }

    /// <summary>
    /// A row of available cells, each with a normal piece of a random colour.
    /// </summary>
    public Row(int index, int columns)
    {
        this.index = index;
        for (int i = 0; i < columns; i++)
        {
            cells.Add(new CellConfig { isAvalable = true, startItem = ItemKind.Normal, startColor = ColorKind.Random });
        }
    }
}

/// <summary>
/// A level's target: how many items of a kind and colour are still to destroy, collect or show.
/// </summary>
[Serializable]
public class ItemCount
{
    public ItemKind ItemKind;
    public ColorKind Color;
    public int Count;
    [NonSerialized]
    public Cell fromCell;

    public void Decrease()
    {
        Count--;
    }

    public override string ToString()
    {
        return ItemKind + " " + Color + " " + Count;
    }
}

/// <summary>
/// Makes Count items of a kind, one every Interval pieces that fall in.
/// </summary>
[Serializable]
public class ItemGeneratorConfig
{
    public ItemKind ItemKind;
    public ColorKind ColorKind;
    public int Count;
    public int Interval = 1;
    [NonSerialized]
    public int Generated;
}
