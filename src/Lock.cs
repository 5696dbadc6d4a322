/// <summary>
/// A lock: it stays where it is until a key opens it.
/// </summary>
public class Lock : CandyObject {
    public override ItemKind GetKind() {
        return ItemKind.Lock;
    }

    public override ColorKind GetColor() {
        return ColorKind.Random;
    }

    public override bool CanMoveInternal() {
        return false;
    }

    public override bool CanBeKilledWithKiller() {
        return false;
    }
}
