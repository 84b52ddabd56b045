/*
 * Provides string extension methods for obscuring text. Encrypt shifts every character up by the
 * code of '5' and wraps the result in five random characters on each side. Decrypt strips those
 * ten characters and shifts each remaining character back.
 */
using UnityEngine;

public static class PlayerPrefsEncryptor
{
    private const char ENCRYPTION_KEY = '5';

    private const int ENCRYPTION_SOLT_LEN = 5;

    public static string Encrypt(this string _stringToEncrypt)
    {
        char[] chars = _stringToEncrypt.ToCharArray();

        for (int i = 0; i < chars.Length; i++)
        {
            chars[i] = (char)(chars[i] + ENCRYPTION_KEY);
        }

        // The output is always ten characters longer; for example, "ab" becomes 5 random + 2
        // shifted + 5 random = 12 characters.
        char[] encryptedChars = new char[chars.Length + (ENCRYPTION_SOLT_LEN * 2)];

        System.Array.Copy(GetRandom(ENCRYPTION_SOLT_LEN), 0, encryptedChars, 0, ENCRYPTION_SOLT_LEN);
        System.Array.Copy(chars, 0, encryptedChars, ENCRYPTION_SOLT_LEN, chars.Length);
        System.Array.Copy(GetRandom(ENCRYPTION_SOLT_LEN), 0, encryptedChars, chars.Length + ENCRYPTION_SOLT_LEN, ENCRYPTION_SOLT_LEN);

        return new string(encryptedChars);
    }

    public static string Decrypt(this string _stringToDecrypt)
    {
        // Strings shorter than ten characters are returned as they are, and exactly ten gives an
        // empty string.
        if (_stringToDecrypt.Length < (ENCRYPTION_SOLT_LEN * 2))
        {
            return _stringToDecrypt;
        }

        string substr = _stringToDecrypt.Substring(ENCRYPTION_SOLT_LEN, _stringToDecrypt.Length - (ENCRYPTION_SOLT_LEN * 2));

        char[] chars = substr.ToCharArray();

        for (int i = 0; i < chars.Length; i++)
        {
            chars[i] = (char)(chars[i] - ENCRYPTION_KEY);
        }

        return new string(chars);
    }

    private static char[] GetRandom(int _lenght)
    {
        char[] chars = new char[_lenght];

        for (int i = 0; i < _lenght; i++)
        {
            // The int overload of Range excludes its upper bound, so padding codes run from 30 to
            // 249.
            chars[i] = (char)UnityEngine.Random.Range(30, 250);
        }

        return chars;
    }
}
