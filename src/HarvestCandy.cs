/// <summary>
/// A pet: it falls with the blocks and is saved when it reaches the bottom; nothing burns it.
/// </summary>
public class HarvestCandy : BaseColorCandy {
    public override ItemKind GetKind() {
        return ItemKind.Harvest;
    }

    public override bool CanBeKilledWithKiller() {
        return false;
    }

    public override int GetObjectEstimatedScore() {
        return 0;
    }
}
