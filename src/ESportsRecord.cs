/*
 * Serializable record of an e-sports entry with its end time, tournament count, stat power,
 * assigned actor ids and a selected squad bonus match id.
 */
using System.Collections.Generic;

[System.Serializable]
public class ESportsRecord
{
    public string ID;
    public long endsAt;
    public int tournaments;
    public float statPower;
    public List<string> actorsIds;
    public string selectedSquadBonusMatchId;

    public List<CharacterModel> GetAcotorsModels()
    {
        List<CharacterModel> res = new List<CharacterModel>();
        foreach (string id in actorsIds)
        {
            // An empty id adds null instead of being skipped, so the result keeps one slot per
            // entry of actorsIds in the same order.
            if (id != string.Empty)
            {
                res.Add(PlayerData.Instance.DataModel.Characters.GetCharacterById(id));
            }
            else
            {
                res.Add(null);
            }
        }

        return res;
    }

    public bool HasActor(string _actorId)
    {
        // A null or empty list means no actor; otherwise a linear exact-match search.
        if (actorsIds != null && actorsIds.Count > 0)
        {
            for (int i = 0; i < actorsIds.Count; i++)
            {
                if (actorsIds[i] == _actorId)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
