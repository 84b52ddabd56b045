/// <summary>
/// Four directions; NumbetOfElements equals 4, which can serve as an array size.
/// </summary>
public enum InputMovementDirection
{
    Up,
    Right,
    Left,
    Down,
    NumbetOfElements
}
