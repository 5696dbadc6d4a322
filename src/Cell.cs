using UnityEngine;

/// <summary>
/// A cell of the board being played, at a column and a row (row 0 on top), and the piece on it.
/// Its layers (jelly, moving jelly, chocolate) are counted on the game for the win conditions.
/// </summary>
public class Cell
{
    public const float height = 1f;

    public readonly int column;
    public readonly int row;
    public CandyObject candy;
    public CellConfig cellConfig;
    public bool IsGenerator;

    /// <summary>
    /// The lowest cell of its column, where pets are saved.
    /// </summary>
    public bool collector;

    /// <summary>
    /// The next cell down that pieces fall into: closed cells that let pieces pass are crossed, a
    /// closed wall ends the column.
    /// </summary>
    public Cell Down;

    private GameObject view;

    public Cell(int column, int row)
    {
        this.column = column;
        this.row = row;
        cellConfig = The.level.GetCell(column, row);
        if (!cellConfig.isAvalable)
        {
            return;
        }
        switch (cellConfig.cellKind)
        {
            case CellKind.Chocolate:
                The.gameLogic.TotalNoOfChocolate++;
                break;
            case CellKind.MovingJelly:
                The.gameLogic.TotalNoOfMovingJellies++;
                break;
            case CellKind.Normal:
                break;
            default:
                // Each jelly layer counts: Jelly3 is three.
                The.gameLogic.TotalNoOfJellies += (int)cellConfig.cellKind;
                break;
        }
        UpdateView();
    }

    public Vector3 localPosition
    {
        get { return GetTargetPosition(column, row); }
    }

    /// <summary>
    /// Columns are centred on the board's middle; each row is one cell height lower.
    /// </summary>
    public static Vector3 GetTargetPosition(int column, int row)
    {
        return new Vector3((column - (The.level.numberOfColumns - 1) / 2f) * height, -row * height, 0);
    }

    public static int GetColumn(Vector3 localPosition)
    {
        return Mathf.FloorToInt(localPosition.x / height + (The.level.numberOfColumns - 1) / 2f + 0.5f);
    }

    public static int GetRow(Vector3 localPosition)
    {
        return Mathf.FloorToInt(-localPosition.y / height + 0.5f);
    }

    public void FillNeighbours()
    {
        Down = null;
        for (Cell below = The.gameLogic.GetCell(column, row + 1); below != null; below = The.gameLogic.GetCell(column, below.row + 1))
        {
            if (below.cellConfig.isAvalable)
            {
                Down = below;
                break;
            }
            if (!below.cellConfig.isPassable)
            {
                break;
            }
        }
        collector = cellConfig.isAvalable && Down == null;
    }

    public bool CanFill()
    {
        return candy == null && CanMove();
    }

    public bool CanMove()
    {
        return cellConfig.isAvalable && !cellConfig.IsCellOverCandy();
    }

    public bool CanGenerate()
    {
        return IsGenerator;
    }

    public bool IsVisible()
    {
        return row >= The.gameLogic.minVisibleRow && row <= The.gameLogic.maxVisibleRow;
    }

    /// <summary>
    /// Puts a new piece of the kind on this cell. A colour left out, None or Random is drawn from
    /// the level's colours. A new piece comes from the given row, or from the row above, and falls
    /// in; an initial one stands in place.
    /// </summary>
    public void FillCandy(int? fromRow, ItemKind kind, ColorKind? color = null, bool initial = false, CellConfig config = null)
    {
        if (kind == ItemKind.None)
        {
            return;
        }
        ColorKind pieceColor = color ?? ColorKind.Random;
        if (pieceColor == ColorKind.None || pieceColor == ColorKind.Random)
        {
            pieceColor = kind == ItemKind.Harvest ? The.gameLogic.GetRandomHarvestColor() : The.gameLogic.GetRandomColor();
        }
        int startRow = fromRow.HasValue && fromRow.Value >= 0 ? fromRow.Value : row - 1;
        GameObject prefab = GamePrefabs.instance.GetPrefab(kind == ItemKind.NormalX2 ? ItemKind.Normal : kind, pieceColor);
        GameObject pieceView = The.gameLogic.AddChild(prefab, initial ? localPosition : GetTargetPosition(column, startRow));
        CandyObject piece = pieceView.GetComponent<CandyObject>();
        if (piece is Obstacle obstacle)
        {
            obstacle.ManualStart(this, pieceColor);
        }
        else if (piece is StaticObstacle staticObstacle)
        {
            staticObstacle.ManualStart(this, pieceColor);
        }
        else if (piece is BaseColorCandy colorCandy)
        {
            colorCandy.ManualStart(this, pieceColor);
        }
        else
        {
            piece.ManualStart(this);
        }
        if (kind == ItemKind.NormalX2)
        {
            piece.AddX2();
        }
    }

    /// <summary>
    /// A piece burnt on this cell takes a jelly layer off.
    /// </summary>
    public void OnCandyKilled()
    {
        if (cellConfig.cellKind == CellKind.MovingJelly)
        {
            cellConfig.cellKind = CellKind.Normal;
            The.gameLogic.TotalNoOfMovingJellies--;
            UpdateView();
        }
        else if (cellConfig.cellKind >= CellKind.Jelly && cellConfig.cellKind <= CellKind.Jelly4)
        {
            cellConfig.cellKind--;
            The.gameLogic.TotalNoOfJellies--;
            UpdateView();
        }
    }

    /// <summary>
    /// A burn next door melts chocolate here, or reaches the piece.
    /// </summary>
    public void OnNeighbourKilled()
    {
        if (cellConfig.cellKind == CellKind.Chocolate)
        {
            ClearContent();
        }
        else if (candy != null)
        {
            candy.OnNeighbourKilled();
        }
    }

    /// <summary>
    /// The killer booster burns the piece here, or the chocolate; false when neither is there.
    /// </summary>
    public bool ActivateKiller()
    {
        if (candy != null && candy.CanBeKilledWithKiller())
        {
            candy.Activate();
            return true;
        }
        if (cellConfig.cellKind == CellKind.Chocolate)
        {
            ClearContent();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears the chocolate off an empty cell.
    /// </summary>
    public void ClearContent()
    {
        if (cellConfig.cellKind == CellKind.Chocolate)
        {
            cellConfig.cellKind = CellKind.Normal;
            The.gameLogic.TotalNoOfChocolate--;
            UpdateView();
        }
    }

    private void UpdateView()
    {
        Object.Destroy(view);
        GameObject prefab = GamePrefabs.instance.GetPrefab(cellConfig.cellKind, false);
        view = prefab != null ? The.gameLogic.AddChild(prefab, localPosition) : null;
    }
}
