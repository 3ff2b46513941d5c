using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Host;
using Android.Views;
using Android_PsychicMiniGames;
using Plugin.InAppBilling;
using Xunit;

public class BillingTests
{

    /// <summary>
    /// Order is TimeTurner, 5050 (Guidance), Double (Abundance). A missing key reads as 1, so a
    /// fresh install gives { 1, 1, 1 } before anything is saved.
    /// </summary>
    static int[] SavedCharms()
    {
        var prefs = App.Prefs("CharmStats");
        return new[] { prefs.GetInt("TimeTurner", 1), prefs.GetInt("5050", 1), prefs.GetInt("Double", 1) };
    }

    // A fresh install whose store sells every product, opened with earlier saved state and named.
    static void StartWith(Action seed = null, bool boolOnline = true)
    {
        // Prices are set after Install, whose StoreStandIn.Reset reloads the product list, and
        // before Open, so the app finds them when it first queries the store.
        App.Install(boolOnline);
        StoreStandIn.Products["pmg_remove_ads"] = "$3.99";
        StoreStandIn.Products["pmg_bonus_10k"] = "$2.99";
        StoreStandIn.Products["pmg_bonus_50k"] = "$5.99";
        StoreStandIn.Products["pmg_bonus_100k"] = "$9.99";
        StoreStandIn.Products["pmg_single_charm"] = "$0.99";
        StoreStandIn.Products["pmg_all_charms"] = "$4.99";
        // The seed runs on the emptied storage before Open, so the app starts with whatever it
        // writes.
        seed?.Invoke();
        App.Open();
        Assert.True(Device.Type("tboxName", "Ann"));
        Assert.True(Device.Done("tboxName"));
    }

    /// <summary>
    /// Commit writes at once, so the values are in place before StartWith calls Open.
    /// </summary>
    static void SeedCharms(int intTimeTurner, int intGuidance, int intAbundance) =>
        App.Prefs("CharmStats").Edit().PutInt("TimeTurner", intTimeTurner).PutInt("5050", intGuidance).PutInt("Double", intAbundance).Commit();

    /// <summary>
    /// The count must equal intCount exactly. A toast shown twice too many keeps the wait false
    /// until it times out. The list is locked while it is counted because it may be added to during
    /// the poll.
    /// </summary>
    static void WaitForToast(string strText, int intCount = 1) =>
        Assert.True(Device.WaitFor(() => { lock (Device.Toasts) return Device.Toasts.Count(t => t == strText) == intCount; }));

    /// <summary>
    /// With boolConfirmFirst the "Acquire Charms" prompt is confirmed before the result dialog. A
    /// null strMessage accepts any message under strTitle.
    /// </summary>
    static void Buy(string strButton, string strTitle, string strMessage, bool boolConfirmFirst = false)
    {
        Assert.True(Device.Tap(strButton));
        if (boolConfirmFirst)
        {
            App.WaitForDialog("Acquire Charms");
            Assert.True(Device.Press("Confirm"));
        }
        App.WaitForDialog(strTitle, strMessage);
        Assert.True(Device.Press("Close"));
    }

    static void OpenCharms()
    {
        Assert.True(Device.Tap("imageBonusMenu"));
        Assert.True(Device.Tap("btnCharms"));
    }

    /// <summary>
    /// An offline start can put up a "Device Offline" dialog after the first tap; it is dismissed
    /// so the game can still be reached.
    /// </summary>
    static void StartVoyance()
    {
        Assert.True(Device.Tap("imageLeaderboard"));
        if (Device.ShowingDialog?.Title == "Device Offline") Assert.True(Device.Press("OK"));
        Assert.True(Device.Tap("imageBonus"));
        Assert.True(Device.WaitFor(() => Device.Current?.GetType().Name == "ActivityVoyance"));
        Device.Idle(200);
    }

    [Fact]
    public void RemoveAdsShowsThePriceIsCancelledUnpaidAndWhenPaidMakesThisAndTheNextStartAdFree()
    {
        StartWith();
        Assert.True(Device.Tap("imageSettings"));
        // The button's label is the store's price and appears only after the product query
        // answers, so it is polled.
        Assert.True(Device.WaitFor(() => App.Text("UpgradeAdFree") == "$3.99"));
        Assert.True(Device.Tap("UpgradeAdFree"));
        WaitForToast("Purchase cancelled.");
        // A cancelled purchase leaves the price shown, not "Donate".
        Assert.Equal("$3.99", App.Text("UpgradeAdFree"));

        StoreStandIn.AcceptPayments = true;
        Assert.True(Device.Tap("UpgradeAdFree"));
        App.WaitForDialog("Upgrade Successful", new RiceRace.Billing().strRemoveAdsMessage);
        // Single also asserts that exactly one banner is present.
        var banner = Device.Run(() => ((ViewGroup)Device.Find("BannerLayout")).Children.OfType<AdView>().Single());
        // A paid upgrade hides the live banner at once rather than removing it.
        Assert.Equal(ViewStates.Invisible, Device.Run(() => banner.Visibility));
        Assert.Equal("Donate", App.Text("UpgradeAdFree"));
        Assert.True(Device.Press("Close"));

        // Reopened without Install, so storage and the store's owned list persist. The name prompt
        // is not answered again because the name is already saved.
        App.Open();
        Device.Idle(200);
        // An ad-free start adds no banner at all.
        Assert.Empty(Device.Run(() => ((ViewGroup)Device.Find("BannerLayout")).Children));
        Assert.True(Device.Tap("imageSettings"));
        Assert.Equal("Donate", App.Text("UpgradeAdFree"));
        Assert.True(Device.Tap("UpgradeAdFree"));
        // After the upgrade the button hands the donations page off to another app instead of
        // buying.
        Assert.Equal("https://studio.example/product-category/donations/", Device.HandedOff.Last().Data.ToString());
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void BonusPointsButtonsShowPricesAndOnlyAPaidPurchaseAddsPoints()
    {
        StartWith();
        Assert.True(Device.Tap("imageBonusMenu"));
        Assert.True(Device.Tap("btnChallenges"));
        // Waiting on one price and then reading the other two assumes all three labels are set
        // together.
        Assert.True(Device.WaitFor(() => App.Text("btnPurchase100kPoints") == "$9.99"));
        Assert.Equal("$2.99", App.Text("btnPurchase10kPoints"));
        Assert.Equal("$5.99", App.Text("btnPurchase50kPoints"));

        Assert.True(Device.Tap("btnPurchase10kPoints"));
        WaitForToast("Purchase cancelled.");
        // The unpaid attempt adds nothing.
        Assert.Equal(0, App.TotalPoints());

        StoreStandIn.AcceptPayments = true;
        // The same pack bought once paid adds exactly 10000.
        Buy("btnPurchase10kPoints", "Success!", "You received 10,000 bonus points!");
        Assert.Equal(10000, App.TotalPoints());
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void EachBonusPackAddsItsOwnPointsAndIsConsumedSoItCanBeBoughtAgain()
    {
        StartWith();
        StoreStandIn.AcceptPayments = true;
        Assert.True(Device.Tap("imageBonusMenu"));
        Assert.True(Device.Tap("btnChallenges"));
        // Totals: 50000, then 50000 + 100000 = 150000, then 250000. Buying the 100k pack a second
        // time succeeds only because the first was consumed. An empty Owned at the end shows that
        // each pack was consumed, and the label adds thousands separators.
        Buy("btnPurchase50kPoints", "Success!", "You received 50,000 bonus points!");
        Assert.Equal(50000, App.TotalPoints());
        Buy("btnPurchase100kPoints", "Success!", "You received 100,000 bonus points!");
        Assert.Equal(150000, App.TotalPoints());
        Buy("btnPurchase100kPoints", "Success!", "You received 100,000 bonus points!");
        Assert.Equal(250000, App.TotalPoints());
        Assert.Equal("Intuition Points: 250,000", App.Text("tboxPoints"));
        Assert.Empty(StoreStandIn.Owned);
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void CharmsShowPricesAndMoneyBuysThemOnlyWhenPaid()
    {
        StartWith();
        OpenCharms();
        Assert.True(Device.WaitFor(() => App.Text("btnBuyAllCharmsCash") == "$4.99"));
        // All three singles use the $0.99 product. Time-Turner gives 3 for it, Guidance 2 and
        // Abundance 1, so only the first two name a count.
        Assert.Equal("3 for $0.99", App.Text("btnBuyTimeTurnerCash"));
        Assert.Equal("2 for $0.99", App.Text("btnBuy5050Cash"));
        Assert.Equal("$0.99", App.Text("btnBuyDoubleCash"));

        Assert.True(Device.Tap("btnBuyTimeTurnerCash"));
        WaitForToast("Purchase cancelled.");
        Assert.StartsWith("TIMETURNER(1/5)", App.Text("tboxCharm1"));
        // MainActivity.intCharms is the app's in-memory count, as opposed to storage. It must
        // still be the fresh-install 1 of each.
        Assert.Equal(new[] { 1, 1, 1 }, MainActivity.intCharms);

        StoreStandIn.AcceptPayments = true;
        // Buying all charms needs the "Acquire Charms" confirmation before paying.
        Buy("btnBuyAllCharmsCash", "Success!", "You maxed out your Charms!", boolConfirmFirst: true);
        // Every charm ends at the maximum of 5, whatever it was before.
        Assert.Equal(new[] { 5, 5, 5 }, SavedCharms());
        Assert.StartsWith("TIMETURNER(5/5)", App.Text("tboxCharm1"));
        Assert.StartsWith("GUIDANCE (5/5)", App.Text("tboxCharm2"));
        Assert.StartsWith("ABUNDANCE (5/5)", App.Text("tboxCharm3"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void EachCharmBoughtWithMoneyAddsItsShareButNeverPastFive()
    {
        // Seeded 1, 2, 4. The shares are Time-Turner 3, Guidance 2 and Abundance 1, so these three
        // buys give 4, 4 and 5 without a confirmation, as none goes past five.
        StartWith(() => SeedCharms(1, 2, 4));
        StoreStandIn.AcceptPayments = true;
        OpenCharms();
        Buy("btnBuyTimeTurnerCash", "Success!", "You received Time-Turner Charms!");
        Buy("btnBuy5050Cash", "Success!", "You received Guidance Charms!");
        Buy("btnBuyDoubleCash", "Success!", "You received Abundance Charms!");
        Assert.Equal(new[] { 4, 4, 5 }, SavedCharms());

        // At 4, a Time-Turner share of 3 would reach 7, so the app first asks and grants only 1,
        // capping at 5.
        Assert.True(Device.Tap("btnBuyTimeTurnerCash"));
        App.WaitForDialog("Acquire Charms", "You already have 4 out of 5 Time-Turner Charms, so will receive 1 more for this purchase. Would you like to proceed?");
        Assert.True(Device.Press("Confirm"));
        App.WaitForDialog("Success!");
        Assert.True(Device.Press("Close"));
        // Guidance at 4 plus its share of 2 likewise grants only 1.
        Assert.True(Device.Tap("btnBuy5050Cash"));
        App.WaitForDialog("Acquire Charms", "You already have 4 out of 5 Guidance Charms, so will receive 1 Charm for this purchase.");
        Assert.True(Device.Press("Confirm"));
        App.WaitForDialog("Success!");
        Assert.True(Device.Press("Close"));
        Assert.Equal(new[] { 5, 5, 5 }, SavedCharms());

        // At 5 each, a cash buy shows "Maxed Out" instead of selling, and nothing changes.
        foreach (string strButton in new[] { "btnBuyTimeTurnerCash", "btnBuy5050Cash", "btnBuyDoubleCash" })
        {
            Assert.True(Device.Tap(strButton));
            App.WaitForDialog("Maxed Out", "You already have the maximum of 5 of this Charm!");
            Assert.True(Device.Press("Close"));
        }
        Assert.Equal(new[] { 5, 5, 5 }, SavedCharms());
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void CharmOfferInAGameNamesThePriceAndChangesNothingUnpaid()
    {
        StartWith(() => SeedCharms(0, 0, 0));
        StartVoyance();
        // With no Time-Turner left, using one in the game offers a single one at the store's
        // price.
        Assert.True(Device.Tap("btnTime"));
        App.WaitForDialog("Acquire Charm", "You are out of Time-Turner charms. Would you like to purchase one for $0.99?");
        Assert.True(Device.Press("Confirm"));
        Device.Idle(300);
        // After an unpaid confirm, no success dialog may follow and neither the in-memory nor the
        // saved counts may change.
        Assert.Null(Device.ShowingDialog);
        Assert.Equal(new[] { 0, 0, 0 }, MainActivity.intCharms);
        Assert.Equal(new[] { 0, 0, 0 }, SavedCharms());
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void PaidCharmOfferInAGameAddsOneOfThatCharm()
    {
        StartWith(() => SeedCharms(0, 0, 0));
        StoreStandIn.AcceptPayments = true;
        StartVoyance();
        Assert.True(Device.Tap("btn5050"));
        App.WaitForDialog("Acquire Charm", "You are out of Guidance charms. Would you like to purchase one for $0.99?");
        Assert.True(Device.Press("Confirm"));
        App.WaitForDialog("Success", "You have 1 Guidance Charm ready for use!");
        Assert.True(Device.Press("Close"));
        Assert.True(Device.Tap("btnDoubleUp"));
        App.WaitForDialog("Acquire Charm", "You are out of Abundance charms. Would you like to purchase one for $0.99?");
        Assert.True(Device.Press("Confirm"));
        App.WaitForDialog("Success", "You have 1 Abundance Charm ready for use!");
        Assert.True(Device.Press("Close"));
        // Only the two charms bought in the game rise by one; Time-Turner stays at 0.
        Assert.Equal(new[] { 0, 1, 1 }, SavedCharms());
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void PurchasesOfflineAskForTheInternetAndBuyNothing()
    {
        StartWith(() => SeedCharms(0, 0, 0), boolOnline: false);
        // Payments are accepted, so only the offline check can stop these purchases.
        StoreStandIn.AcceptPayments = true;
        Assert.True(Device.Tap("imageBonusMenu"));
        Assert.True(Device.Tap("btnChallenges"));
        // The three point packs refuse with a "Whoops!" dialog, unlike the charms below, which use
        // "Internet Required".
        foreach (string strButton in new[] { "btnPurchase10kPoints", "btnPurchase50kPoints", "btnPurchase100kPoints" })
        {
            Assert.True(Device.Tap(strButton));
            App.WaitForDialog("Whoops!", "Internet connection is required!");
            Assert.True(Device.Press("OK"));
        }
        // One Back leaves the challenges screen for the bonus menu, where btnCharms is.
        Device.Back();
        Assert.True(Device.Tap("btnCharms"));
        foreach (string strButton in new[] { "btnBuyTimeTurnerCash", "btnBuy5050Cash", "btnBuyDoubleCash", "btnBuyAllCharmsCash" })
        {
            Assert.True(Device.Tap(strButton));
            App.WaitForDialog("Internet Required");
            Assert.True(Device.Press("Close"));
        }
        Device.Back();
        Device.Back();
        StartVoyance();
        Assert.True(Device.Tap("btnTime"));
        App.WaitForDialog("Internet Required", "Please check your connection settings and try again.");
        // Nothing may have been bought by any of the offline attempts: no owned purchase, no
        // points and no charms.
        Assert.Empty(StoreStandIn.Owned);
        Assert.Equal(0, App.TotalPoints());
        Assert.Equal(new[] { 0, 0, 0 }, SavedCharms());
        Assert.Empty(Device.Errors);
    }
}
