namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// Receipt-key class of the IAP obfuscator; carries no key data.
    /// </summary>
    public class UnityChannelTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
