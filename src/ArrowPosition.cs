/// <summary>
/// Places an arrow on a side, at top center, or nowhere (None).
/// </summary>
public enum ArrowPosition
{
    Left,
    Right,
    Bottom,
    Top,
    CenterTop,
    None,
}
