using System.Collections;

/// <summary>
/// A block: it burns with the touching blocks of its colour; an x2 block doubles the chain's score.
/// </summary>
public class ColorCandy : BaseColorCandy {
    public override ItemKind GetKind() {
        return IsX2() ? ItemKind.NormalX2 : ItemKind.Normal;
    }

    public override bool CanBeActivatedInternal(CandyObject candy) {
        return candy is ColorCandy && candy.GetColor() == GetColor();
    }

    protected override IEnumerator ActivateCoroutine(bool scores, BurnKind burnKind, int pathLength, int index, int x2count) {
        if (scores) {
            The.gameLogic.AddScore(ScoresSetup.GetScore(GetKind(), burnKind, pathLength, index, x2count), gameObject, GetColor());
        }
        // Only a burn by the player's chain reaches the neighbours.
        Kill(burnKind == BurnKind.Direct);
        yield break;
    }

    public override int GetObjectEstimatedScore() {
        return IsX2() ? 2 : 1;
    }
}
