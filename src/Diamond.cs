using System.Collections;

/// <summary>
/// A diamond: a treasure of a colour that only a hit (a rocket, a bomb, a booster) breaks, for its
/// score.
/// </summary>
public class Diamond : BaseColorCandy {
    public override ItemKind GetKind() {
        return ItemKind.Diamond;
    }

    protected override IEnumerator ActivateCoroutine(bool scores, BurnKind burnKind, int pathLength, int index, int x2count) {
        AddScore(BurnKind.Splash, 1, 0, 0);
        Kill(false);
        yield break;
    }
}
