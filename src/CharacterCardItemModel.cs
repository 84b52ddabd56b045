/// <summary>
/// Per-cell data for a character list: character, highlight and selection flags.
/// </summary>
public class CharacterCardItemModel
{
    public CharacterModel characterModel;
    public bool isSelectInOtherBattle;
    public bool isHighlighted;
}
