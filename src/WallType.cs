/// <summary>
/// Side of the level a wall closes; serialized in prefabs, so the order is fixed.
/// </summary>
public enum WallType
{
    Top,
    Bottom,
    Left,
    Right
}
