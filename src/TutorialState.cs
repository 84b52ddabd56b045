/// <summary>
/// The two layouts of the tutorial text box.
/// </summary>
public enum TutorialState
{
    StateA,
    StateB
}
