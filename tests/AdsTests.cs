using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Host;
using Android.OS;
using Android.Views;
using Xunit;

public class AdsTests
{

    /// <summary>
    /// Only ViewStates.Visible counts, so Invisible and Gone both read as false.
    /// </summary>
    static bool Visible(string strId) => Device.Run(() => Device.Find(strId).Visibility == ViewStates.Visible);

    /// <summary>
    /// Only direct AdView children count; an empty array means no banner was ever added.
    /// </summary>
    static AdView[] Banners() => Device.Run(() => ((ViewGroup)Device.Find("BannerLayout")).Children.OfType<AdView>().ToArray());

    /// <summary>
    /// Taps imageNextGame intNexts times before imageBonus to pick the game. For example, 0 reaches
    /// ActivityVoyance and 4 reaches ActivityRemote. It then waits for that activity's type name to
    /// be current and idles so its start-up messages run.
    /// </summary>
    static void StartGame(int intNexts, string strActivity)
    {
        Assert.True(Device.Tap("imageLeaderboard"));
        for (int i = 0; i < intNexts; i++) Assert.True(Device.Tap("imageNextGame"));
        Assert.True(Device.Tap("imageBonus"));
        Assert.True(Device.WaitFor(() => Device.Current?.GetType().Name == strActivity));
        Device.Idle(200);
    }

    // Remote Viewing: eight rounds of revealing the choices and picking the first location.
    static void PlayRemoteViewingToResults()
    {
        for (int intRound = 1; intRound <= 8; intRound++)
        {
            // The tap repeats on every poll until the choices show, so a clue that is not yet
            // tappable only delays the round, for up to 15 seconds.
            Assert.True(Device.WaitFor(() => { Device.Tap("imgClueExclamationRemote"); return Visible("layoutChoicesRemote"); }, 15000));
            // Either outcome ends the round: the choices hide for the next round, or, after the
            // eighth pick, the results layout shows.
            Assert.True(Device.WaitFor(() => { Device.Tap("imageViewRemote1"); return !Visible("layoutChoicesRemote") || Visible("layoutRemoteMultLineMain"); }, 15000));
        }
        Assert.True(Device.WaitFor(() => Visible("layoutRemoteMultLineMain"), 15000));
    }

    [Fact]
    public void BannerLoadsIntoBannerLayoutAfterStart()
    {
        App.Start();
        // The stub's LoadAd sets IsLoaded in a later main-loop message, so the check must be
        // polled rather than made once.
        Assert.True(Device.WaitFor(() => Banners().Length == 1 && Banners()[0].IsLoaded));
        Assert.True(Device.Tap("imageSettings"));
        // The banner layout must stay visible after moving to the settings screen.
        Assert.True(Visible("BannerLayout"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void WatchAdButtonLoadsThenTappingItAddsFiftyPointsAndLoadsTheNext()
    {
        App.Start();
        Assert.True(Device.Tap("imageBonusMenu"));
        Assert.True(Device.Tap("btnChallenges"));
        // The button reads "+50 Points" only once a rewarded ad is ready, so waiting on it orders
        // the tap after the load.
        Assert.True(Device.WaitFor(() => App.Text("btnWatchAd") == "+50 Points"));

        // Read the button in the loop message right after the ad shows, before the next ad's load callback.
        string strWhileLoading = null;
        // Posting inside the same Run as the tap queues the read behind the stub's
        // reward-and-dismiss message. Any load callback posted while that message runs therefore
        // lands after the read.
        Device.Run(() =>
        {
            Assert.True(Device.Tap("btnWatchAd"));
            new Handler(Looper.MainLooper).Post(() => strWhileLoading = App.Text("btnWatchAd"));
        });
        Assert.True(Device.WaitFor(() => strWhileLoading != null));
        Assert.Equal("Loading", strWhileLoading);
        Assert.True(Device.WaitFor(() => App.Text("btnWatchAd") == "+50 Points"));
        // One watched ad adds 50 to TotalPoints in the "Scores" preferences and raises the reward
        // toast.
        Assert.Equal(50, App.TotalPoints());
        Assert.Contains("+50 IP rewarded!", Device.Toasts);

        // A second watch must pay again, which shows the next ad was loaded: 50 + 50 = 100.
        Assert.True(Device.Tap("btnWatchAd"));
        Assert.True(Device.WaitFor(() => App.TotalPoints() == 100));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void StartingTheChosenGameShowsTheInterstitialThenOpensTheGame()
    {
        App.Start();
        // Taken before starting the game, so the count is compared as a delta.
        int intShown = Android.Gms.Ads.Interstitial.InterstitialAd.Shown;
        StartGame(0, "ActivityVoyance");
        Assert.Equal(intShown + 1, Android.Gms.Ads.Interstitial.InterstitialAd.Shown);
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void RewardedVideoOnTheResultsAddsTheGamesPointsOnceMore()
    {
        App.Start();
        StartGame(4, "ActivityRemote");
        PlayRemoteViewingToResults();
        Assert.True(Device.WaitFor(() => Visible("imgWatchVideo")));
        Assert.Equal("Double your total points", App.Text("tboxDoublePointsRemote"));
        // The game's own score is read from the results screen. It must parse as a number and be
        // positive, or the doubling check below proves nothing.
        int intGamePoints = int.Parse(App.Text("tboxRemoteTotalPoints"));
        int intBefore = App.TotalPoints();
        Assert.True(intGamePoints > 0);

        Assert.True(Device.Tap("imgWatchVideo"));
        Assert.True(Device.WaitFor(() => App.Text("tboxDoublePointsRemote") == intGamePoints + " Bonus Points awarded!"));
        // Idling gives any repeated award time to arrive before the total is compared: it must be
        // exactly intBefore + intGamePoints.
        Device.Idle(300);
        Assert.Equal(intBefore + intGamePoints, App.TotalPoints());
        // A second tap must fail and leave the message unchanged, so the bonus can be claimed only
        // once.
        Assert.False(Device.Tap("imgWatchVideo"));
        Assert.Equal(intGamePoints + " Bonus Points awarded!", App.Text("tboxDoublePointsRemote"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void AdFreePlayerGetsNoBannerNorInterstitialButMayStillWatchForPoints()
    {
        // Install and Open are used instead of Start so that RemoveAds is stored before the app
        // first reads its options.
        App.Install();
        Application.Context.GetSharedPreferences("Options", FileCreationMode.Private).Edit().PutBoolean("RemoveAds", true).Commit();
        App.Open();
        Assert.True(Device.Done("tboxName"));
        Assert.True(Device.Tap("imageBonusMenu"));
        Assert.True(Device.Tap("btnChallenges"));
        Assert.True(Device.WaitFor(() => App.Text("btnWatchAd") == "+50 Points"));
        // An ad-free start adds no AdView and keeps BannerLayout hidden.
        Assert.Empty(Banners());
        Assert.False(Visible("BannerLayout"));
        // Rewarded ads still pay for an ad-free player.
        Assert.True(Device.Tap("btnWatchAd"));
        Assert.True(Device.WaitFor(() => App.TotalPoints() == 50));

        // Two Backs undo the taps on imageBonusMenu and btnChallenges before the game is started.
        Device.Back();
        Device.Back();
        int intShown = Android.Gms.Ads.Interstitial.InterstitialAd.Shown;
        StartGame(0, "ActivityVoyance");
        // An unchanged count means no interstitial was shown for the ad-free player.
        Assert.Equal(intShown, Android.Gms.Ads.Interstitial.InterstitialAd.Shown);
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void WatchingAnAdOfflineEarnsNoPoints()
    {
        // Offline from install. The stubbed ad still loads and closes, but no points may be given.
        App.Start(boolOnline: false);
        Assert.True(Device.Tap("imageBonusMenu"));
        Assert.True(Device.Tap("btnChallenges"));
        Assert.True(Device.WaitFor(() => App.Text("btnWatchAd") == "+50 Points"));
        Assert.True(Device.Tap("btnWatchAd"));
        Assert.True(Device.WaitFor(() => Device.Toasts.Contains("Ad Closed")));
        Assert.Equal(0, App.TotalPoints());
        // The points label must also still read 0, not only the stored total.
        Assert.Equal("Intuition Points: 0", App.Text("tboxPoints"));
        Assert.Empty(Device.Errors);
    }
}
