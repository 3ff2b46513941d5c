// Stand-in for Google Mobile Ads (Android.Gms.Ads): every ad loads for any unit id, shown ads close at once; callbacks arrive on the main loop.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Gms.Ads.Initialization;
using Android.Gms.Ads.Rewarded;

namespace Android.Gms.Ads
{
    static class AdLoop
    {
        public static void Post(Action action) => new Handler(Looper.MainLooper).Post(action);
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        /// <summary>
        /// context and width are ignored and the size has no dimensions, unlike the SDK, which
        /// computes an adaptive banner size for that width.
        /// </summary>
        public static AdSize GetCurrentOrientationAnchoredAdaptiveBannerAdSize(Context context, int width) => new AdSize();
    }

    public abstract class AdListener
    {
        public virtual void OnAdLoaded() { }
        public virtual void OnAdClosed() { }
    }

    public class AdView : ViewGroup
    {
        public AdView(Context context) : base(context) { }
        public string AdUnitId { get; set; }
        public AdSize AdSize { get; set; }
        public AdListener AdListener { get; set; }
        public bool IsLoaded { get; private set; }
        public void LoadAd(AdRequest request) => AdLoop.Post(() => { IsLoaded = true; AdListener?.OnAdLoaded(); });
    }

    public abstract class FullScreenContentCallback
    {
        public virtual void OnAdDismissedFullScreenContent() { }
    }

    public interface IOnUserEarnedRewardListener
    {
        void OnUserEarnedReward(IRewardItem reward);
    }

    public static class MobileAds
    {
        /// <summary>
        /// Carries no adapter statuses, unlike the SDK's initialization status.
        /// </summary>
        class Status : IInitializationStatus { }
        public static void Initialize(Context context, IOnInitializationCompleteListener listener) => AdLoop.Post(() => listener.OnInitializationComplete(new Status()));
    }
}

namespace Android.Gms.Ads.Initialization
{
    public interface IInitializationStatus { }

    public interface IOnInitializationCompleteListener
    {
        void OnInitializationComplete(IInitializationStatus status);
    }
}

namespace Android.Gms.Ads.Interstitial
{
    public abstract class InterstitialAdLoadCallback
    {
        public virtual void OnAdLoaded(InterstitialAd interstitialAd) { }
    }

    public class InterstitialAd
    {
        public FullScreenContentCallback FullScreenContentCallback { get; set; }
        // Test hook: how many interstitials have been shown in this process.
        public static int Shown { get; private set; }
        public static void Load(Context context, string adUnitId, AdRequest request, InterstitialAdLoadCallback callback) => AdLoop.Post(() => callback.OnAdLoaded(new InterstitialAd()));
        public void Show(Activity activity) { Shown++; AdLoop.Post(() => FullScreenContentCallback?.OnAdDismissedFullScreenContent()); }
    }
}

namespace Android.Gms.Ads.Rewarded
{
    public interface IRewardItem { }

    public abstract class RewardedAdLoadCallback
    {
        public virtual void OnAdLoaded(RewardedAd rewardedAd) { }
    }

    public class RewardedAd
    {
        class Reward : IRewardItem { }
        public FullScreenContentCallback FullScreenContentCallback { get; set; }
        public static void Load(Context context, string adUnitId, AdRequest request, RewardedAdLoadCallback callback) => AdLoop.Post(() => callback.OnAdLoaded(new RewardedAd()));
        /// <summary>
        /// The reward and the dismissal come together in one main-loop message, reward first. In
        /// the SDK they arrive separately, and the reward only once the user has watched the video.
        /// </summary>
        public void Show(Activity activity, IOnUserEarnedRewardListener listener) => AdLoop.Post(() =>
        {
            listener.OnUserEarnedReward(new Reward());
            FullScreenContentCallback?.OnAdDismissedFullScreenContent();
        });
    }
}
