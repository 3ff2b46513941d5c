// Stand-in for Plugin.InAppBilling (Google Play billing): products from StoreStandIn.Products; a purchase is cancelled unless a test sets StoreStandIn.AcceptPayments.
#pragma warning disable CS1998
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    /// <summary>
    /// The plugin's ItemType also has Subscription, which this stub leaves out.
    /// </summary>
    public enum ItemType { InAppPurchase, InAppPurchaseConsumable }

    /// <summary>
    /// The plugin's PurchaseError has many more values; this stub raises only these two.
    /// </summary>
    public enum PurchaseError { UserCancelled, ItemUnavailable }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString()) { PurchaseError = error; }
        public PurchaseError PurchaseError { get; }
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string TransactionIdentifier { get; set; }
    }

    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation
    {
        // Connecting to the Play billing service never completes at once on a phone: it answers later, on the main loop.
        public async Task<bool> ConnectAsync() { await Task.Yield(); return true; }

        /// <summary>
        /// Does nothing here, unlike the plugin, which closes its billing connection.
        /// </summary>
        public async Task DisconnectAsync() { }

        /// <summary>
        /// itemType is ignored and ids missing from StoreStandIn.Products are silently dropped,
        /// where the plugin asks the store for them.
        /// </summary>
        public async Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            productIds.Where(StoreStandIn.Products.ContainsKey).Select(id => new InAppBillingProduct { ProductId = id, LocalizedPrice = StoreStandIn.Products[id] }).ToList();

        public async Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) => StoreStandIn.Owned.ToList();

        public async Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            if (!StoreStandIn.Products.ContainsKey(productId)) { throw new InAppBillingPurchaseException(PurchaseError.ItemUnavailable); }
            if (!StoreStandIn.AcceptPayments) { throw new InAppBillingPurchaseException(PurchaseError.UserCancelled); }
            var purchase = new InAppBillingPurchase { ProductId = productId, TransactionIdentifier = Guid.NewGuid().ToString("N") };
            StoreStandIn.Owned.Add(purchase);
            return purchase;
        }

        public async Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier) =>
            StoreStandIn.Owned.RemoveAll(p => p.ProductId == productId && p.TransactionIdentifier == transactionIdentifier) > 0;

        public async Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier) =>
            transactionIdentifier.Select(id => (id, StoreStandIn.Owned.Any(p => p.TransactionIdentifier == id))).ToList();
    }

    // Test hook. Only code can let the store accept payment; nothing read from files or settings does.
    public static class StoreStandIn
    {
        public static bool AcceptPayments { get; set; }
        public static Dictionary<string, string> Products { get; private set; } = LoadProducts();
        public static List<InAppBillingPurchase> Owned { get; } = new List<InAppBillingPurchase>();

        public static void Reset()
        {
            AcceptPayments = false;
            Owned.Clear();
            Products = LoadProducts();
        }

        // BILLING_PRODUCTS_FILE names a JSON object of product id -> localized price, e.g. {"pmg_remove_ads":"$3.99"}.
        static Dictionary<string, string> LoadProducts()
        {
            string strFile = Environment.GetEnvironmentVariable("BILLING_PRODUCTS_FILE");
            return string.IsNullOrEmpty(strFile) ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(strFile));
        }
    }
}
