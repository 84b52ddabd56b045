/*
 * Holds an amount of coins and gems, with arithmetic, comparison and display helpers used for
 * prices and player balances. The property setters clamp negative values to zero, so subtraction
 * and scaling through them never give a negative component. Some operators build a new instance
 * while others change the left operand in place and return it, so callers must know which kind
 * they use. The sprite-tag constants prefix amounts when they are formatted as rich text.
 */
using System;
using UnityEngine;

[Serializable]
public class Cash
{
    public const string COINS = "<sprite=2>";
    public const string INFO = "<sprite=3>";
    public const string GEMS = "<sprite=1>";
    public const string PARCELS = "<sprite=0>";
    public const string TICKETS = "<sprite=4>";
    /// <summary>
    /// These public fields are what gets serialized; the Coins and Gems properties wrap them with
    /// clamping, but writing the fields directly skips it.
    /// </summary>
    public int coins;
    public int gems;

    public Cash()
    {
        Coins = 0;
        Gems = 0;
    }

    public Cash(int _coins, int _gems)
    {
        Coins = _coins;
        Gems = _gems;
    }

    public Cash(Cash cash)
    {
        Coins = cash.coins;
        Gems = cash.Gems;
    }

    public int Coins
    {
        get { return coins; }
        // Negative input becomes zero: 5 coins minus a price of 8 builds a Cash with -3, which is
        // stored as 0.
        private set
        {
            if (value >= 0)
            {
                coins = value;
            }
            else
            {
                coins = 0;
            }
        }
    }

    public int Gems
    {
        get { return gems; }
        private set
        {
            if (value >= 0)
            {
                gems = value;
            }
            else
            {
                gems = 0;
            }
        }
    }

    public Cash AddCoins(int coinsToAdd)
    {
        Coins += coinsToAdd;

        return this;
    }

    /// <summary>
    /// Gems decide the order whenever either side has any; coins are compared only when both gem
    /// counts are zero. Example: 100 coins and 1 gem against 0 coins and 2 gems returns a negative
    /// value.
    /// </summary>
    public int CompareTo(Cash _cash)
    {
        if (this.gems != 0 || _cash.gems != 0)
            return this.gems.CompareTo(_cash.gems);

        if (this.coins != 0 || _cash.coins != 0)
            return this.coins.CompareTo(_cash.coins);

        return 0;
    }

    public static Cash operator +(Cash _cash1, Cash _cash2)
    {
        return new Cash(_cash1.coins + _cash2.coins, _cash1.gems + _cash2.gems);
    }

    public static Cash operator -(Cash _cash1, Cash _cash2)
    {
        return new Cash(_cash1.coins - _cash2.coins, _cash1.gems - _cash2.gems);
    }

    public static bool operator >(Cash _cash1, Cash _cash2)
    {
        if (_cash1 == null || _cash2 == null)
        {
            return false;
        }

        // Both components must be strictly greater, so 10 coins and 5 gems against 5 coins and 5
        // gems is false; this is not the opposite of <=.
        return _cash1.coins > _cash2.coins && _cash1.gems > _cash2.gems;
    }

    public static bool operator >=(Cash _cash1, Cash _cash2)
    {
        return _cash1.coins >= _cash2.coins
               && _cash1.gems >= _cash2.gems;
    }

    public static bool operator <=(Cash _cash1, Cash _cash2)
    {
        if (_cash1 == null || _cash2 == null)
        {
            return false;
        }

        return _cash1.coins <= _cash2.coins
               && _cash1.gems <= _cash2.gems;
    }


    public static bool operator <(Cash _cash1, Cash _cash2)
    {
        // Defined through > with the operands swapped, so it also needs both components strictly
        // smaller and returns false for null.
        return _cash2 > _cash1;
    }

    public static Cash operator *(Cash _cash, int _number)
    {
        // Multiplies the passed instance in place and returns it, unlike the int-first overload
        // below, which returns a new Cash.
        _cash.Coins *= _number;
        _cash.Gems *= _number;
        return _cash;
    }

    public static Cash operator *(int _number, Cash _cash)
    {
        return new Cash(_cash.Coins * _number, _cash.Gems * _number);
    }

    public static Cash operator *(Cash _cash, Cash cashMask)
    {
        _cash.Coins *= cashMask.Coins;
        _cash.Gems *= cashMask.Gems;
        return _cash;
    }

    public static Cash operator /(Cash _cash, int _number)
    {
        // Integer division truncates, so 15 coins divided by 2 gives 7; the operand is changed in
        // place.
        _cash.Coins /= _number;
        _cash.Gems /= _number;
        return _cash;
    }

    public override string ToString()
    {
        string stringValue = String.Empty;
        // Gems come first followed by a space; a zero component is left out, and an all-zero
        // amount gives an empty string.
        if (Gems > 0)
        {
            stringValue += string.Format("{0}{1} ", GEMS, Gems);
        }

        if (Coins > 0)
        {
            stringValue += string.Format("{0}{1}", COINS, Coins);
        }

        return stringValue;
    }

    public string ToFullString()
    {
        return string.Format("{0}{1} {2}{3}", GEMS, Gems, COINS, Coins);
    }

    public Cash ConverToGems()
    {
        // Rates ten coins as one gem, rounding up: 25 coins and 3 gems becomes 3 + ceil(2.5) = 6
        // gems.
        return new Cash(0, gems + Mathf.CeilToInt(coins / 10f));
    }

    public bool IsFree()
    {
        return Gems == 0 && Coins == 0;
    }

    public Cash ExtraCashNeed(Cash currentPlayerCash)
    {
        // Compares this amount with the player's current balance from PlayerData and returns only
        // the shortfall per currency: a price of 100 coins against 60 held gives 40 coins, and a
        // currency already covered gives 0.
        int coinsExtraCash = PlayerData.Instance.DataModel.Cash.coins - coins;
        int gemsExtraCash = PlayerData.Instance.DataModel.Cash.gems - gems;

        if (coinsExtraCash < 0)
        {
            coinsExtraCash = -coinsExtraCash;
        }
        else
        {
            coinsExtraCash = 0;
        }

        if (gemsExtraCash < 0)
        {
            gemsExtraCash = -gemsExtraCash;
        }
        else
        {
            gemsExtraCash = 0;
        }

        return new Cash(coinsExtraCash, gemsExtraCash);
    }
}
