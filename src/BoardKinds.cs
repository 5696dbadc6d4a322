/// <summary>
/// What a cell holds at start, what a generator makes, and what a target counts.
/// </summary>
public enum ItemKind
{
    None, Normal, NormalX2, Harvest, PetBox, Balloon, Diamond, Obstacle, StaticObstacle, Bomb, Key, Lock, Spring, EmptyCage
}

/// <summary>
/// None (0) means no start colour; a level uses the colours from 1 up to its numberOfColours, so
/// Random lies outside every level's range.
/// </summary>
public enum ColorKind
{
    None = 0, Red, Green, Blue, Yellow, Purple, Orange, Random
}

/// <summary>
/// Jelly2 to Jelly4 are jelly with more layers: each piece burnt on the cell takes one off.
/// Chocolate covers the cell, so no piece stands on it until a neighbour burns.
/// </summary>
public enum CellKind
{
    Normal, Jelly, Jelly2, Jelly3, Jelly4, Chocolate, MovingJelly
}

/// <summary>
/// Direct: burnt by the player's chain, which also hits the neighbours. Splash: burnt by something
/// else (a rocket, a bomb, a booster).
/// </summary>
public enum BurnKind
{
    Direct, Splash
}
