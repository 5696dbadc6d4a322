using System.Collections;

/// <summary>
/// A cage with nothing in it, fixed in its cell: a burn next to it or a hit breaks it, and the mesh
/// master booster takes it off like any cage.
/// </summary>
public class EmptyCage : CandyObject {
    public override ItemKind GetKind() {
        return ItemKind.EmptyCage;
    }

    public override ColorKind GetColor() {
        return ColorKind.Random;
    }

    public override bool CanMoveInternal() {
        return false;
    }

    public override void OnNeighbourKilled() {
        RemoveCage();
    }

    protected override IEnumerator ActivateCoroutine(bool scores, BurnKind burnKind, int pathLength, int index, int x2count) {
        RemoveCage();
        yield break;
    }

    public override bool RemoveCage() {
        SoundUtils.PlaySound(SoundFxManager.instance.DestroyWoodCage, 1f);
        Kill(false);
        return true;
    }
}
