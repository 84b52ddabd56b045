/*
 * Holds the outcome of one tournament run, where each entry in scorePointsDelta is one round's
 * score change and the first negative entry marks the round the run ended on. Rewards and the
 * rounds won are passed together to AwardModel.Parse.
 */
using System.Collections.Generic;
using UnityEngine;

public class ESportTournamentResult
{
    public string tournamentId;
    public List<DropTableModel> rewards = new List<DropTableModel>();
    public List<int> scorePointsDelta = new List<int>();
    public float statPower;

    public int roundsWin
    {
        get
        {
            // Counts rounds before the first negative delta: [3, 5, -2, 4] gives 2; with no
            // negative entry, every round counts.
            for (int i = 0; i < scorePointsDelta.Count; i++)
            {
                if (scorePointsDelta[i] < 0)
                {
                    return i;
                }
            }

            return scorePointsDelta.Count;
        }
    }

    public int scorePoints
    {
        get
        {
            int res = 0;
            for (int i = 0; i < scorePointsDelta.Count; i++)
            {
                res += scorePointsDelta[i];
                // The negative delta is added before stopping, so [3, 5, -2, 4] sums to 6.
                if (scorePointsDelta[i] < 0)
                {
                    break;
                }
            }

            return res;
        }
    }

    public AwardModel GetAwardModel()
    {
        return AwardModel.Parse(rewards, roundsWin);
    }
}
