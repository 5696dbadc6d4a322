/// <summary>
/// The scores and the refill booster's rules.
/// </summary>
public static class ScoresSetup
{
    /// <summary>
    /// The booster that destroyed pieces earn: each piece is a star, and more than
    /// StarPerRefillSpell stars give one.
    /// </summary>
    public const SpellKind RefillSpell = SpellKind.Rocket;
    public const int StarPerRefillSpell = 30;

    /// <summary>
    /// What each bonus rocket brings when a level is won with moves left.
    /// </summary>
    public const int SugarChashMove = 500;

    /// <summary>
    /// A piece of a chain of n brings 10 × n, a piece burnt otherwise 10, and a saved pet 1000; each
    /// x2 piece in the chain doubles it.
    /// </summary>
    public static int GetScore(ItemKind kind, BurnKind burnKind, int pathLength, int index, int x2count)
    {
        if (kind == ItemKind.Harvest)
        {
            return 1000;
        }
        int score = burnKind == BurnKind.Direct ? 10 * pathLength : 10;
        return score << x2count;
    }
}
