/// <summary>
/// The ground piece shapes, in their order in TileSet.tile. TileGenerator takes index 16 of that
/// array by number, for the custom mover's piece.
/// </summary>
public enum tileType
{
    Base,
    DownUpLeftRight,
    DownLeft,
    DownRight,
    DownLeftRight,
    HoleDown,
    HoleUp,
    HoleRight,
    HoleRightLeft,
    HoleDiagonal,
    Hole,
    DoubleBorderUpDown,
    DoubleBorderLeftRight,
    BooleanUpMinusLeft,
    BooleanUpMinusRight
}
