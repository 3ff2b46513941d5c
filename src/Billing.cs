/*
 * Wraps the in-app billing plugin in three calls. Each connects, makes one purchase or query, and
 * disconnects in finally, so the connection is closed after success or a caught exception.
 * Exceptions inside the try are swallowed and reported as the default result: false for a purchase
 * or the ad-free check, an empty string for a price.
 */
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling;

namespace RiceRace
{
    public class Billing
    {
        public string strRemoveAdsMessage = "Thank you for your support! Ads have been removed.";

        public async Task<bool> PurchaseItemAsync(string productId, bool consumable)
        {
            bool blnResult = false;
            var billing = CrossInAppBilling.Current;
            try
            {
                // A failed connection returns false, and the finally block still disconnects.
                if (await billing.ConnectAsync() == false) { return false; }

                // Cancelled or unpaid purchases throw and leave blnResult false.
                InAppBillingPurchase purchase = await billing.PurchaseAsync(productId, consumable ? ItemType.InAppPurchaseConsumable : ItemType.InAppPurchase);
                // A null purchase leaves the result false, and nothing is consumed or finalized.
                if (purchase != null)
                {
                    blnResult = true;
                    // Paid for either way: consuming lets the player buy it again, and Play refunds a non-consumable left unacknowledged.
                    if (consumable) { await billing.ConsumePurchaseAsync(purchase.ProductId, purchase.TransactionIdentifier); }
                    else { await billing.FinalizePurchaseAsync(purchase.TransactionIdentifier); }
                }
            }
            catch { }
            finally { await billing.DisconnectAsync(); }

            return blnResult;
        }

        public async Task<string> PurchaseGetPrice(string productId)
        {
            string strPrice = "";
            var billing = CrossInAppBilling.Current;
            try
            {
                if (await billing.ConnectAsync())
                {
                    // Queried as a non-consumable item; the first product returned supplies the
                    // localized price, and an empty list leaves an empty string.
                    var products = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productId);
                    var product = products.FirstOrDefault();
                    if (product != null) { strPrice = product.LocalizedPrice; }
                }
            }
            catch { }
            finally { await billing.DisconnectAsync(); }

            return strPrice;
        }

        public async Task<bool> PurchaseCheckAdFreePurchased()
        {
            bool blnResult = false;
            var billing = CrossInAppBilling.Current;
            try
            {
                if (await billing.ConnectAsync())
                {
                    var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                    // The ad-free state is just whether pmg_remove_ads appears among the owned
                    // non-consumable purchases.
                    blnResult = purchases.Any(p => p.ProductId == "pmg_remove_ads");
                }
            }
            catch { }
            finally { await billing.DisconnectAsync(); }

            return blnResult;
        }
    }
}
