using System;
using System.Collections.Generic;

[Serializable]
public class ESportCollection
{
    public List<ESportTournamentModel> ESports;

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public ESportTournamentModel FindESportTournamentModel(string _id)
    {
        return ESports.Find(model => model.ID.Equals(_id));
    }
}
