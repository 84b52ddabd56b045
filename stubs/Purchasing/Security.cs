// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): accepts only the receipts
// the stand-in store issued; no store key is used or needed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    internal class PurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }

        public PurchaseReceipt(string productID, DateTime purchaseDate, string transactionID)
        {
            this.productID = productID;
            this.purchaseDate = purchaseDate;
            this.transactionID = transactionID;
        }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        private static readonly Dictionary<string, IPurchaseReceipt> issued = new Dictionary<string, IPurchaseReceipt>();

        // The key arguments are taken for the caller's sake; receipts are checked against what was issued.
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, byte[] unityChannelPublicKey, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            IPurchaseReceipt receipt;
            if (unityIAPReceipt == null || !issued.TryGetValue(unityIAPReceipt, out receipt))
                throw new IAPSecurityException("Receipt was not issued by the store");
            return new[] { receipt };
        }

        internal static void Issue(string receipt, IPurchaseReceipt content) { issued[receipt] = content; }
    }
}
