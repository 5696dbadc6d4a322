using System.Collections;

/// <summary>
/// A spring: a burn next to it releases it, and it throws off the visible pieces above it in its
/// column.
/// </summary>
public class Spring : CandyObject {
    public override ItemKind GetKind() {
        return ItemKind.Spring;
    }

    public override ColorKind GetColor() {
        return ColorKind.Random;
    }

    public override void OnNeighbourKilled() {
        if (!RemoveCage()) {
            Activate();
        }
    }

    protected override IEnumerator ActivateCoroutine(bool scores, BurnKind burnKind, int pathLength, int index, int x2count) {
        for (var cell = The.gameLogic.GetCell(Cell.column, Cell.row - 1); cell != null && cell.IsVisible(); cell = The.gameLogic.GetCell(cell.column, cell.row - 1)) {
            if (cell.candy != null) {
                cell.candy.Activate();
            }
        }
        Kill(false);
        yield break;
    }
}
