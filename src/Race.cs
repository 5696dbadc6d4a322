/// <summary>
/// Values run in declaration order from None (0), which means no race chosen.
/// </summary>
public enum Race
{
    None, Cats, Dogs, Birds
}

/// <summary>
/// The pets that stand for a race in the versus images.
/// </summary>
public enum MonsterKind
{
    None, Cat, Dog, Bird
}
