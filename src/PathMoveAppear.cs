/// <summary>
/// Shapes of the path the pet flies between the side borders.
/// </summary>
public enum PathMoveAppear
{
    None,
    Horizontal,
    SemicircleIn,
    SemicircleOut,
    OvanIn,
    OvanOut,
    Zigzag,
    DiagonalDown,
    DiagonalUp
}
