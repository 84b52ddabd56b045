/*
 * Stores one rating per e-sport ID in a serializable list and applies score deltas to it, never
 * letting a stored rating fall below zero.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ESportsRaitingRecord
{
    public      string eSportId;
    public int  eSportRaiting;

    public ESportsRaitingRecord()
    {
    }
}

[Serializable]
public class ESportsRaiting
{
    public List<ESportsRaitingRecord> Raitings;

    public ESportsRaiting()
    {
        Raitings = new List<ESportsRaitingRecord>();
    }

    /// <summary>
    /// Adds a delta and returns the new rating: 10 with a delta of -25 gives 0, and a negative
    /// first delta for a new ID is stored as 0. The TUTORIAL_ESPORT ID stores nothing and returns
    /// 5.
    /// </summary>
    public int AddRaiting(int _newRaiting, string _id)
    {
        if (_id.Equals("TUTORIAL_ESPORT"))
        {
            return 5;
        }

        ESportsRaitingRecord rc = Raitings.Find(record => record.eSportId.Equals(_id));
        if (rc != null)
        {
            rc.eSportRaiting += _newRaiting;
            if (rc.eSportRaiting < 0)
                rc.eSportRaiting = 0;
            return rc.eSportRaiting;
        }
        else
        {
            if (_newRaiting < 0)
                _newRaiting = 0;

            Raitings.Add(new ESportsRaitingRecord
            {
                eSportId = _id,
                eSportRaiting = _newRaiting
            });
            return _newRaiting;
        }
    }

    /// <summary>
    /// Unknown IDs read as 0, the same as a rating clamped at the floor.
    /// </summary>
    public int GetRaiting(string _id)
    {
        ESportsRaitingRecord rc = Raitings.Find(record => record.eSportId.Equals(_id));
        if (rc != null)
        {
            return rc.eSportRaiting;
        }
        else
        {
            return 0;
        }
    }
}
