// Stand-in for Unity IAP (UnityEngine.Purchasing, .Security), a billing service that is not rebuilt
// here. The store (UnityStandIn.Store) answers every purchase unpaid unless a test's own call set it
// paid; a paid purchase gives a GooglePlay receipt with a new purchase token that the store
// remembers. The tangles hold no key and decode nothing; the validator only reads the receipt.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        DuplicateTransaction
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
        public string receipt;
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID, purchaseToken, packageName, orderID;
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>
        /// Any signature passes. Unity IAP's validator checks the Google Play signature with the
        /// public key, throws IAPSecurityException when the check fails, and also parses Apple
        /// receipts, which give an empty array here.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            JObject receipt = JObject.Parse(unityIAPReceipt);
            if ((string)receipt["Store"] != "GooglePlay")
            {
                return new IPurchaseReceipt[0];
            }
            JObject json = JObject.Parse((string)JObject.Parse((string)receipt["Payload"])["json"]);
            return new IPurchaseReceipt[]
            {
                new GooglePlayReceipt
                {
                    productID = (string)json["productId"],
                    purchaseToken = (string)json["purchaseToken"],
                    packageName = (string)json["packageName"],
                    orderID = (string)json["orderId"]
                }
            };
        }
    }
}

namespace UnityStandIn
{
    public static class Store
    {
        static bool paid;
        static readonly Dictionary<string, Product> bought = new Dictionary<string, Product>();
        static readonly HashSet<string> completed = new HashSet<string>();

        /// <summary>
        /// Only a test's own call makes the store take payment; nothing in the host does.
        /// </summary>
        public static void SetPaidForTest(bool value)
        {
            paid = value;
        }

        public static bool IsCompleted(string purchaseToken)
        {
            return purchaseToken != null && completed.Contains(purchaseToken);
        }

        public static void Purchase(string productId, Action<Product> onPurchased, Action<Product, PurchaseFailureReason> onFailed)
        {
            Product product;
            if (bought.TryGetValue(productId, out product))
            {
                Engine.Events.Add("store: already bought");
                onFailed(product, PurchaseFailureReason.DuplicateTransaction);
                return;
            }
            product = new Product { definition = new ProductDefinition { id = productId } };
            if (!paid)
            {
                Engine.Events.Add("store: payment declined");
                onFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            JObject json = new JObject { { "orderId", "GPA." + token.Substring(0, 12) }, { "packageName", Application.identifier }, { "productId", productId }, { "purchaseToken", token } };
            JObject payload = new JObject { { "json", json.ToString() }, { "signature", "" } };
            product.receipt = new JObject { { "Store", "GooglePlay" }, { "TransactionID", (string)json["orderId"] }, { "Payload", payload.ToString() } }.ToString();
            completed.Add(token);
            bought[productId] = product;
            Engine.Events.Add("store: paid");
            onPurchased(product);
        }
    }
}
