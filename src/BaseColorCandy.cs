/// <summary>
/// A piece of one of the level's colours.
/// </summary>
public abstract class BaseColorCandy : CandyObject {
    public ColorKind color;

    public void ManualStart(Cell cell, ColorKind color) {
        // The colour goes first: the base start names the object after it.
        this.color = color;
        ManualStart(cell);
    }

    public override ColorKind GetColor() {
        return color;
    }
}
