/*
 * Gives the coin price of a re-roll try from a serializable price table.
 */
using System;

[Serializable]
public class ReRollCollection
{
    public Cash[] ReRollCoinPrice;

    /// <summary>
    /// Try counts start at 1, so try 1 reads index 0. Tries past the table reuse the last price,
    /// and a null table gives a default Cash.
    /// </summary>
    public Cash GetReRollTryPrice(int _tryCount)
    {
        int _index = _tryCount - 1;

        if (ReRollCoinPrice != null)
        {
            if (_index < ReRollCoinPrice.Length)
            {
                return ReRollCoinPrice[_index];
            }
            else
            {
                return ReRollCoinPrice[ReRollCoinPrice.Length - 1];
            }
        }

        return new Cash();
    }
}
