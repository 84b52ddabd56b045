/*
 * Serializable record of the chosen characters, each an ID with an empty-slot flag, plus the last
 * squad bonus ID.
 */
using System.Collections.Generic;

[System.Serializable]
public class SelectedCharacter
{
    public string ID;
    public bool IsEmpty;
}

[System.Serializable]
public class SelectedCharactersCollection
{
    public List<SelectedCharacter> SelectedCharacters;
    public string LastSelectedSquadBonusID;

    public SelectedCharactersCollection()
    {
        SelectedCharacters = new List<SelectedCharacter>();
    }

    /// <summary>
    /// Resets the bonus ID to an empty string rather than null.
    /// </summary>
    public void Clear()
    {
        SelectedCharacters.Clear();
        LastSelectedSquadBonusID = "";
    }
}
