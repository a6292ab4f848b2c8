// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security) and the generated GooglePlayTangle/AppleTangle: no keys, every receipt refused unless a test sets TestValidate.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { public IAPSecurityException() { } public IAPSecurityException(string message) : base(message) { } }

    public interface IPurchaseReceipt { string productID { get; } DateTime purchaseDate { get; } string transactionID { get; } }
    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public string transactionID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public GooglePlayReceipt(string productID, string transactionID, DateTime purchaseTime)
        {
            this.productID = productID; this.transactionID = transactionID;
            purchaseDate = purchaseTime;
        }
    }

    public class CrossPlatformValidator
    {
        // Test-only hook: when a test sets it, Validate returns what it returns; otherwise every receipt is refused.
        public static Func<string, IPurchaseReceipt[]> TestValidate;
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (TestValidate == null) throw new IAPSecurityException("no store key: receipt refused");
            return TestValidate(unityIAPReceipt);
        }
    }

    public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
    public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }
}
