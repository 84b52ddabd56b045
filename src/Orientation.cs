/// <summary>
/// Two distinct values; Horizontal and LandscapeLeft alias Landscape, and Vertical aliases
/// Portrait.
/// </summary>
public enum Orientation
{
    Landscape,
    Portrait,
    Horizontal = Landscape,
    Vertical = Portrait,
    LandscapeLeft = Landscape
}
