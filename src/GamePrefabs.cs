using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game scene's prefabs: a piece for each kind (and colour, where the colours look different),
/// the cells' layers, the cage, the rocket and the board's corners.
/// </summary>
public class GamePrefabs : MonoBehaviour
{
    public static GamePrefabs instance;

    public Shader ObjectsShader;
    public GameObject cage;
    public GameObject emptyCage;
    public GameObject available;
    public GameObject passable;
    public GameObject notPassable;
    public GameObject starParticles;
    public Rocket rocket;

    /// <summary>
    /// The pets, indexed by colour; index 0 (ColorKind.None) is not a pet.
    /// </summary>
    public GameObject[] harvest;
    public Corners corners;
    public List<ItemPrefab> items = new List<ItemPrefab>();
    public List<CellPrefab> cells = new List<CellPrefab>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The piece of that kind and colour, or of that kind in any colour.
    /// </summary>
    public GameObject GetPrefab(ItemKind kind, ColorKind color)
    {
        if (kind == ItemKind.Harvest)
        {
            return harvest[(int)color];
        }
        ItemPrefab anyColor = null;
        foreach (ItemPrefab item in items)
        {
            if (item.kind == kind)
            {
                if (item.color == color)
                {
                    return item.prefab;
                }
                anyColor = anyColor ?? item;
            }
        }
        return anyColor != null ? anyColor.prefab : null;
    }

    /// <summary>
    /// The layer of a cell kind; a normal cell has one only when withNormal asks for it.
    /// </summary>
    public GameObject GetPrefab(CellKind kind, bool withNormal)
    {
        if (kind == CellKind.Normal && !withNormal)
        {
            return null;
        }
        CellPrefab cell = cells.Find(c => c.kind == kind);
        return cell != null ? cell.prefab : null;
    }

    /// <summary>
    /// The editor's own picture of a piece, where it has one.
    /// </summary>
    public Texture2D GetEditorTexture(ItemKind kind, ColorKind color)
    {
        ItemPrefab item = items.Find(i => i.kind == kind && i.color == color);
        return item != null ? item.editorTexture : null;
    }
}

[Serializable]
public class ItemPrefab
{
    public ItemKind kind;
    public ColorKind color;
    public GameObject prefab;
    public Texture2D editorTexture;
}

[Serializable]
public class CellPrefab
{
    public CellKind kind;
    public GameObject prefab;
}

/// <summary>
/// The board's border pieces, one set for each way the four cells around a corner point can be
/// open: 1 top left, 2 top right, 4 bottom left, 8 bottom right (15 is inside the board).
/// </summary>
[Serializable]
public class Corners
{
    public CornerVariants[] corners = new CornerVariants[16];

    public void FillCorners(int columns, int rows, Func<int, int, bool> isCell, Action<int, int, GameObject> place)
    {
        for (int y = 0; y <= rows; y++)
        {
            for (int x = 0; x <= columns; x++)
            {
                int open = (isCell(x - 1, y - 1) ? 1 : 0) | (isCell(x, y - 1) ? 2 : 0) | (isCell(x - 1, y) ? 4 : 0) | (isCell(x, y) ? 8 : 0);
                CornerVariants variants = corners[open];
                if (open != 0 && variants != null && variants.variants.Count > 0)
                {
                    place(x, y, variants.variants[UnityEngine.Random.Range(0, variants.variants.Count)]);
                }
            }
        }
    }
}

[Serializable]
public class CornerVariants
{
    public List<GameObject> variants = new List<GameObject>();
}
