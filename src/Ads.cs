/*
 * Bridges Google Mobile Ads callbacks to C# events. The interstitial and rewarded load callbacks
 * keep the loaded ad in a public field and then raise AdLoaded. The reward, banner and full-screen
 * callbacks raise events for an earned reward, a banner load or close, and a dismissed ad.
 * AdWrapper builds a banner view and requests an ad for it. The Hack classes forward to the
 * library's static loaders while taking the listener types declared here.
 */
using System;
using Android.Content;
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Android.Gms.Ads.Rewarded;

namespace MainPage.Ads
{
    public class AdlistenerCustom : InterstitialAdLoadCallback
    {
        /// <summary>
        /// Null until OnAdLoaded; it is set before the event fires, so handlers can read it.
        /// </summary>
        public InterstitialAd adInterstitial;
        public event Action AdLoaded;

        public override void OnAdLoaded(InterstitialAd interstitialAd)
        {
            adInterstitial = interstitialAd;
            AdLoaded?.Invoke();
        }
    }

    public class RewardedVidListenerCustom : RewardedAdLoadCallback
    {
        /// <summary>
        /// Null until OnAdLoaded; it is set before the event fires, so handlers can read it.
        /// </summary>
        public RewardedAd adRewarded;
        public event Action AdLoaded;

        public override void OnAdLoaded(RewardedAd rewardedAd)
        {
            adRewarded = rewardedAd;
            AdLoaded?.Invoke();
        }
    }

    public class RewardedVideoRewardListener : IOnUserEarnedRewardListener
    {
        public event Action OnRewarded;

        /// <summary>
        /// The reward item's type and amount are not passed on; subscribers only learn that a
        /// reward was earned.
        /// </summary>
        public void OnUserEarnedReward(IRewardItem reward)
        {
            OnRewarded?.Invoke();
        }
    }

    public class BannerListenerCustom : AdListener
    {
        public event Action AdLoaded, AdClosed;

        public override void OnAdLoaded() { AdLoaded?.Invoke(); }
        public override void OnAdClosed() { AdClosed?.Invoke(); }
    }

    public static class AdWrapper
    {
        public static AdView ConstructStandardBanner(Context context, AdSize adSize, string strAdUnitId)
        {
            AdView adView = new AdView(context);
            adView.AdSize = adSize;
            adView.AdUnitId = strAdUnitId;
            return adView;
        }

        public static AdView CustomBuild(AdView adView)
        {
            // LoadAd starts an asynchronous load with an untargeted request; the outcome arrives
            // later through whatever AdListener the view carries.
            adView.LoadAd(new AdRequest.Builder().Build());
            return adView;
        }
    }
}

namespace Android_PsychicMiniGames.Ads
{
    public class FSCallback : FullScreenContentCallback
    {
        public event Action AdClosed;

        public override void OnAdDismissedFullScreenContent() { AdClosed?.Invoke(); }
    }
}

// The project's own loaders, taking its listeners (the Xamarin binding hid the typed OnAdLoaded callbacks).
namespace Android.Gms.Ads.Hack
{
    public static class InterstitialAd
    {
        public static void Load(Context context, string strAdUnitId, AdRequest adRequest, MainPage.Ads.AdlistenerCustom listener)
        {
            Interstitial.InterstitialAd.Load(context, strAdUnitId, adRequest, listener);
        }
    }

    public static class RewardedAd
    {
        public static void Load(Context context, string strAdUnitId, AdRequest adRequest, MainPage.Ads.RewardedVidListenerCustom listener)
        {
            Rewarded.RewardedAd.Load(context, strAdUnitId, adRequest, listener);
        }
    }
}
