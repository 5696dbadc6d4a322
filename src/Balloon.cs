using System.Collections;

/// <summary>
/// A balloon: a burn next to it pops it, and so does the air balloon booster for its colour.
/// </summary>
public class Balloon : BaseColorCandy {
    public override ItemKind GetKind() {
        return ItemKind.Balloon;
    }

    protected override IEnumerator ActivateCoroutine(bool scores, BurnKind burnKind, int pathLength, int index, int x2count) {
        AddScore(BurnKind.Splash, 1, 0, 0);
        Kill(false);
        yield break;
    }

    public override void OnNeighbourKilled() {
        if (!RemoveCage()) {
            Activate(1, BurnKind.Splash, 0, 0);
        }
    }

    /// <summary>
    /// Activates every visible piece of the colour, its balloons among them; returns how many.
    /// </summary>
    public static int ActivateCandiesWithColor(ColorKind color) {
        var count = 0;
        foreach (var candy in The.gameLogic.GetVisibleCandies()) {
            if (candy.GetColor() == color) {
                candy.Activate();
                count++;
            }
        }
        return count;
    }
}
