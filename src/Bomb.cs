using System.Collections;

/// <summary>
/// A bomb: it burns with the blocks of its colour and sets off the eight pieces around it. Bombs
/// still on the board go off before a level is lost.
/// </summary>
public class Bomb : ColorCandy {
    public override ItemKind GetKind() {
        return ItemKind.Bomb;
    }

    public override bool CanExplode() {
        return true;
    }

    protected override IEnumerator ActivateCoroutine(bool scores, BurnKind burnKind, int pathLength, int index, int x2count) {
        foreach (var xy in GameLogic.Neighbours8) {
            var neighbour = GetNeighbour(xy.x, xy.y);
            if (neighbour != null) {
                neighbour.Activate();
            }
        }
        return base.ActivateCoroutine(scores, burnKind, pathLength, index, x2count);
    }

    public override int GetObjectEstimatedScore() {
        return 9;
    }
}
