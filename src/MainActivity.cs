/*
 * Runs the main menu of a set of mini games. It loads saved options, scores, challenge flags,
 * charms and identity from several Android shared-preference files into static fields, wires every
 * menu control in Delegations, and switches between side panels using slide and fade animations.
 * Points and charms come from challenges, bonus codes, store purchases and rewarded ads. Those
 * balances are stored through the Save and Update helpers and shown through the static tboxPoints
 * label. OnCreate calls MobileAds.Initialize, which leads to OnInitializationComplete and the ad
 * loads. Pressing play shows an interstitial if one is ready, and every path ends in PageExit,
 * which starts the chosen game activity.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.Gms.Ads;
using Android.Net;
using System.Linq;
using Android.Views;
using Android.Graphics;
using Android.Content.PM;
using static Android.Widget.CompoundButton;
using Android.Util;
using Android.Text;
using Plugin.InAppBilling;
using Android.Views.InputMethods;
using System.Net;
using System.IO;
using System.Threading.Tasks;
using Android.Gms.Ads.Rewarded;
using Android.Gms.Ads.Interstitial;
using Android.Gms.Ads.Initialization;
using Xamarin.Essentials;

namespace Android_PsychicMiniGames
{
    /// <summary>
    /// Registers this activity as the app's launcher entry point. It is locked to portrait and
    /// starts under the splash theme.
    /// </summary>
    [Activity(Label = "Psychic Mini Games", ScreenOrientation = ScreenOrientation.Portrait, Icon = "@drawable/icon2sm", RoundIcon = "@drawable/icon2sm", Theme = "@style/MyTheme.Splash", MainLauncher = true)]
    public class MainActivity : Activity, IOnInitializationCompleteListener
    {
        //Global values
        static public bool testModeAds = false;
        /// <summary>
        /// Set from the saved "RemoveAds" option or from the store check in LoadData, and set again
        /// by RemoveAds. When true, ShowInterstitial goes straight to PageExit, CallBanner does
        /// nothing and OnInitializationComplete loads only the rewarded ad.
        /// </summary>
        public static bool boolRemoveAds = false;
        /// <summary>
        /// Player preferences that saveOptions writes and LoadData reads back, each defaulting to
        /// true. PlaySound, Vibrate, the music start in OnCreate and OnResume, and the pause in
        /// OnPause all check them before acting.
        /// </summary>
        public static bool boolSoundOn = true, boolMusicOn = true, boolVibrationOn = true;
        /// <summary>
        /// Written into the body of error reports by sendErrorMessage.
        /// </summary>
        public static string strCurrentVersion = "1.3.0.3";
        /// <summary>
        /// intPoints is the spendable balance shown in tboxPoints and saved as "TotalPoints".
        /// intSpentPoints only ever grows in SpendPoints. intStoreState is set to 0, 1 or 2 from
        /// the first line of a downloaded status file when the bonus menu opens.
        /// </summary>
        public static int intPoints = 0, intSpentPoints = 0, intStoreState = 0;
        /// <summary>
        /// intGameSelection holds the game index 0 to 5. updateGameChoice and PageExit both use the
        /// same mapping, so a new game needs a case in both. intLowestLBScore is the bar a score
        /// must beat in LeaderboardDeposit, and 0 lets any score through.
        /// </summary>
        public static int intGameSelection = 0, intLowestLBScore = 0;
        /// <summary>
        /// Charm counts, indexed 0 Time-Turner, 1 Guidance and 2 Abundance, as saved by SaveCharms.
        /// Each redeem and purchase path clamps a count to at most 5.
        /// </summary>
        public static int[] intCharms = new int[3];
        /// <summary>
        /// Filled once at startup by isInternetOn on a background task, and false until that task
        /// finishes. It gates purchases, bonus codes, the leaderboard and the crediting of points
        /// in UpdatePoints.
        /// </summary>
        public static bool boolOnline = false;
        /// <summary>
        /// Loaded from the "RatingStatus" preferences and set by saveRatedProduct. Once true,
        /// requestRating never prompts again.
        /// </summary>
        bool boolRatedProduct;
        /// <summary>
        /// Which rating prompts the player has already declined. LoadData reads them only while the
        /// app has not been rated, so they stay false once the rating is done.
        /// </summary>
        bool boolAsked11 = false, boolAsked20 = false, boolAsked30 = false;
        /// <summary>
        /// Cleared by PageExit each time a game is launched.
        /// </summary>
        public static bool boolRestarted = false;
        /// <summary>
        /// Per-game stats. Index 0 holds the top score and index 1 the total points, both read by
        /// LoadData and shown by updateGameChoice. Index 2 is not written in this class.
        /// </summary>
        public static int[] statsVoyance = new int[3];
        public static int[] statsSentience = new int[3], statsRemote = new int[3], statsScence = new int[3], statsCognizance = new int[3], statsManifest = new int[3];
        /// <summary>
        /// Public static leaderboard labels that FetchLeaderboard looks up each time the
        /// leaderboard panel opens.
        /// </summary>
        public static TextView tboxLeaderboard1, tboxLeaderboard2;
        /// <summary>
        /// strName is the display name and strUsername the unique id. SaveName creates strUsername
        /// once, from the name plus a timestamp. LoadData loads both with an empty-string default,
        /// so they are not null after it runs.
        /// </summary>
        public static string strName, strUsername;
        /// <summary>
        /// Streak multiplier computed in LoadData from the saved days in a row, ranging from 1 up
        /// to a cap of 2, and shown by LoadBonuses.
        /// </summary>
        public static double dblMultiplier = 1;
        /// <summary>
        /// intTotalGames is incremented by UpdateTotalGames and raised to the history count by
        /// CheckGameCount. The rating prompts and the 50- and 100-game challenges use it.
        /// </summary>
        public static int intTotalGames = 0, intWebFromSource = 0;
        /// <summary>
        /// Progress bar found in Delegations and made visible when the leaderboard starts loading.
        /// </summary>
        public static ProgressBar pb;
        /// <summary>
        /// Assigned in Delegations. LoadData, UpdatePoints and SpendPoints write to it, so
        /// Delegations must run before any of them.
        /// </summary>
        public static TextView tboxPoints;
        /// <summary>
        /// Challenge flags, each of which pays its reward once. Every Check method sets the flag
        /// and calls SaveChallenges before crediting points, so a repeated call finds the flag
        /// already set and pays nothing.
        /// </summary>
        public static bool boolCH_FirstGame = false, boolCH_BTO = false, boolCH_7Days = false, boolCH_50G = false, boolCH_100G = false, boolCH_RedeemFirst = false, boolCH_RedeemCharity = false;
        /// <summary>
        /// Bonus-code claims, saved by SaveBonuses. LoadBonuses dims and disables the matching
        /// button once a claim is made.
        /// </summary>
        public static bool boolBO_RR = false, boolBO_Social = false;
        /// <summary>
        /// Static, so it outlives a single activity instance. OnCreate releases the old player
        /// before creating a new one.
        /// </summary>
        public static MediaPlayer mediaBackgroundMusic;

        //Adverts
        MainPage.Ads.AdlistenerCustom interstitialListener = new MainPage.Ads.AdlistenerCustom();
        /// <summary>
        /// Full-screen callback attached to each loaded interstitial. Its AdClosed handler calls
        /// PageExit, which starts the chosen game once the ad is dismissed.
        /// </summary>
        Android_PsychicMiniGames.Ads.FSCallback fsCallback = new Android_PsychicMiniGames.Ads.FSCallback();
        /// <summary>
        /// Replaced with a fresh listener on every CallRewarded, so each load gets its own AdLoaded
        /// handler.
        /// </summary>
        MainPage.Ads.RewardedVidListenerCustom rewardedVidListener = new MainPage.Ads.RewardedVidListenerCustom();
        /// <summary>
        /// Null until an interstitial loads, and set back to null by RemoveAds. ShowInterstitial
        /// treats null as having no ad to show.
        /// </summary>
        private Android.Gms.Ads.Interstitial.InterstitialAd _adInterstitial = null;
        private AdView _adView = null;
        /// <summary>
        /// Holds the loaded rewarded ad. Set to null after it is shown, closed or rewarded, and
        /// CallRewarded then loads the next one.
        /// </summary>
        private Android.Gms.Ads.Rewarded.RewardedAd _rewardedAd = null;

        //SFX
        public static SoundPool _soundPool = null;
        /// <summary>
        /// Sound id returned by SoundPool.Load in OnCreate and played by the popups and the redeem
        /// confirmations.
        /// </summary>
        int FXReward;

        /// <summary>
        /// Cleared while a popup box is open and set again when it closes. Most menu handlers and
        /// OnBackPressed do nothing while it is false.
        /// </summary>
        private bool boolButtonsEnabled = true;

        /// <summary>
        /// Builds the screen in a fixed order: content view, handler wiring, animations, saved
        /// data, then the background connectivity check, leaderboard mode, rating prompt and ad
        /// initialisation.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // Gives Xamarin.Essentials the current activity and saved state before any of its
                // features are used.
                Xamarin.Essentials.Platform.Init(this, savedInstanceState);

                // Removes Layout-Bar
                RequestWindowFeature(WindowFeatures.NoTitle);

                // Releases a player left over from an earlier instance of this activity, so that
                // recreating the activity does not keep two players alive.
                mediaBackgroundMusic?.Release();
                mediaBackgroundMusic = MediaPlayer.Create(this, Resource.Raw.background); // Mediaplayer Instance for Background-Music
                mediaBackgroundMusic.Looping = true;

                _soundPool?.Release();
                // The pool holds up to 10 simultaneous streams on the music stream. Any previous
                // static pool is released just above for the same reason as the music player.
                _soundPool = new SoundPool(10, Android.Media.Stream.Music, 0);
                FXReward = _soundPool.Load(this, Resource.Raw.Reward, 1);

                OverridePendingTransition(Resource.Animation.FadeIn, Resource.Animation.FadeOut);
                // Show Layout
                this.Window.AddFlags(Android.Views.WindowManagerFlags.KeepScreenOn);
                // Must come before Delegations and the animation helpers, because each of them
                // looks up views from this layout.
                SetContentView(Resource.Layout.activity_main);
                // Sets tboxPoints and pb, which LoadData and later handlers write to.
                Delegations();
                SmokeAnimation();
                StarAnimation();
                CentralLayoutInAnim();
                // LoadData reads the rating flags and game count synchronously before it first
                // awaits, so requestRating below sees the loaded values. The ad-free store result
                // may still arrive later.
                LoadData();
                if (boolMusicOn) { mediaBackgroundMusic.Start(); }

                // The connectivity check runs off the UI thread. LoadChallenges goes back through
                // RunOnUiThread because it updates checkboxes and may open the challenge popup.
                Task.Run(() =>
                {
                    boolOnline = isInternetOn();
                    RunOnUiThread(() => LoadChallenges());
                }).ConfigureAwait(false);

                // Fire-and-forget. LBInitial catches its own exceptions, so a leaderboard failure
                // does not stop startup.
                LBInitial();
                requestRating();

                Platform.Init(this.Application); // For xamarin essentials plugin

                // Passes this activity as the listener, so ad loading starts only in
                // OnInitializationComplete, after the SDK is ready.
                MobileAds.Initialize(this, this);
            }
            catch (Exception e)
            {
                // Any exception during startup opens the report-or-close dialog with error code 1.
                exceptionCatcher(e, 1);
            }
        }

        /// <summary>
        /// Plays a loaded sound at the same left and right volume, priority 1 and normal rate. A
        /// loop of 0 plays once. Nothing plays when sound is off, and playback errors are
        /// swallowed.
        /// </summary>
        void PlaySound(int soundId, float volume, int loop)
        {
            try
            {
                if (boolSoundOn == true) { _soundPool.Play(soundId, volume, volume, 1, loop, 1f); }
            }
            catch { }
        }
        
        /// <summary>
        /// Creates a RaldaTro.FetchLeaderboard and awaits UpdateLeaderboardModeAsync. The method is
        /// async void, so the catch inside is the only thing stopping a failure from reaching the
        /// caller's thread.
        /// </summary>
        public async void LBInitial()
        {
            try
            {
                RaldaTro.FetchLeaderboard fetch = new RaldaTro.FetchLeaderboard();
                await fetch.UpdateLeaderboardModeAsync();
            }
            catch { }
        }

        /// <summary>
        /// Vibrates for the given number of milliseconds, only when vibration is enabled. Any
        /// failure to get or use the vibrator service is ignored.
        /// </summary>
        void Vibrate(long intDuration)
        {
            if (boolVibrationOn == true)
            {
                try
                {
                    Vibrator v = (Vibrator)ApplicationContext.GetSystemService(Context.VibratorService);
                    v.Vibrate(intDuration);
                }
                catch { }
            }
        }

        /// <summary>
        /// Pauses the music only when it is enabled, which pairs with OnResume restarting it under
        /// the same condition.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            try
            {
                if (boolMusicOn) { mediaBackgroundMusic.Pause(); }
            }
            catch { }
        }

        /// <summary>
        /// Also runs right after OnCreate, where the music has just been started, so Start is
        /// called twice on first launch.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                if (boolMusicOn) { mediaBackgroundMusic.Start(); }
            }
            catch { }
        }

        /// <summary>
        /// Fills the game card for the current intGameSelection with its name, image, description
        /// and two stats, then plays the swap animation. The left argument only chooses the slide
        /// direction. An index outside 0 to 5 leaves the name "Clairvoyance" and both stats "-",
        /// without changing the image.
        /// </summary>
        void updateGameChoice(bool left)
        {
            // Each block below overwrites these defaults when intGameSelection matches its index.
            String gameName = "Clairvoyance", gameDescription = "", score1 = "-", score2 = "-";
            var gameImage = FindViewById<ImageView>(Resource.Id.imageLogoGame);
            var tboxInfo = FindViewById<TextView>(Resource.Id.tboxInfo);

            tboxInfo.Visibility = ViewStates.Visible;

            // Clairvoyance (mind)
            if (intGameSelection == 0)
            {
                gameName = "Clairvoyance";
                gameImage.SetImageResource(Resource.Drawable.third_eye);
                gameDescription = "Use your inner eye to see the symbols in this classic clairvoyance test.";
                // score1 is the saved top score and score2 the total points for the game.
                // ZeroCheck shows 0 as "-".
                score1 = ZeroCheck(statsVoyance[0]);
                score2 = ZeroCheck(statsVoyance[1]);
            }

            // Claircognizance (spirit)
            if (intGameSelection == 3)
            {
                gameName = "Claircognizance";
                gameImage.SetImageResource(Resource.Drawable.brain);
                gameDescription = "Intuitively avoid traffic obstacles in this test of inner-knowing with real-world applications!";
                score1 = ZeroCheck(statsCognizance[0]);
                score2 = ZeroCheck(statsCognizance[1]);
            }

            // Clairscence (senses)
            if (intGameSelection == 2)
            {
                gameName = "Clairscence";
                gameImage.SetImageResource(Resource.Drawable.new_clairscence);
                gameDescription = "Can your extra-sensory awareness of taste or smell identify the mystery food items?";
                score1 = ZeroCheck(statsScence[0]);
                score2 = ZeroCheck(statsScence[1]);
            }

            if (intGameSelection == 1)
            {
                gameName = "Clairsentience";
                gameImage.SetImageResource(Resource.Drawable.lotus);
                gameDescription = "Locate and clear the blocked chakras through an awareness of your own body.";
                score1 = ZeroCheck(statsSentience[0]);
                score2 = ZeroCheck(statsSentience[1]);
            }

            // Remote Viewing (extra)
            if (intGameSelection == 4)
            {
                gameName = "Remote Viewing";
                gameImage.SetImageResource(Resource.Drawable.globe);
                gameDescription = "Identify the mystery locations by recording your remote viewing impressions.";
                score1 = ZeroCheck(statsRemote[0]);
                score2 = ZeroCheck(statsRemote[1]);
            }

            // Manifestation
            if (intGameSelection == 5)
            {
                gameName = "Manifestation";
                gameImage.SetImageResource(Resource.Drawable.manifestation);
                gameDescription = "Influence the outcome of the random number generator.";
                score1 = ZeroCheck(statsManifest[0]);
                score2 = ZeroCheck(statsManifest[1]);
            }

            var tboxGameName = FindViewById<TextView>(Resource.Id.tboxGameName);
            tboxGameName.Text = gameName;
            var tboxInstructions = FindViewById<TextView>(Resource.Id.tboxInstructions);
            tboxInstructions.Text = gameDescription;
            var tboxScore1 = FindViewById<TextView>(Resource.Id.tboxLastScore1);
            tboxScore1.Text = score1;
            var tboxScore2 = FindViewById<TextView>(Resource.Id.tboxLastScore2);
            tboxScore2.Text = score2;

            GameChangeAnimation(left);
        }

        /// <summary>
        /// Shows a dash for an empty stat. For example, 0 gives "-" and 12 gives "12".
        /// </summary>
        string ZeroCheck(int i)
        {
            if (i == 0) { return "-"; }
            else { return i.ToString(); }
        }

        /// <summary>
        /// Loops the smoke image forever, because a RepeatCount of -1 repeats without end and
        /// Reverse plays the animation back and forth.
        /// </summary>
        void SmokeAnimation()
        {
            RunOnUiThread(() =>
            {
                var imageLogoSmoke = FindViewById<ImageView>(Resource.Id.imageLogoSmoke);

                Android.Views.Animations.Animation smokeAnimation = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.SmokeFloat);
                smokeAnimation.RepeatMode = Android.Views.Animations.RepeatMode.Reverse;
                smokeAnimation.RepeatCount = -1;
                imageLogoSmoke.StartAnimation(smokeAnimation);
                smokeAnimation.AnimationEnd += delegate { };
            }
            );
        }

        /// <summary>
        /// Same endless back-and-forth loop as SmokeAnimation, applied to the star image.
        /// </summary>
        void StarAnimation()
        {
            RunOnUiThread(() =>
            {
                var imageLogoStar = FindViewById<ImageView>(Resource.Id.imageLogoStar);

                Android.Views.Animations.Animation starAnimation = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.StarTwinkle);
                starAnimation.RepeatMode = Android.Views.Animations.RepeatMode.Reverse;
                starAnimation.RepeatCount = -1;
                imageLogoStar.StartAnimation(starAnimation);
                starAnimation.AnimationEnd += delegate { };
            }
            );
        }

        /// <summary>
        /// Leaves the main menu for a side panel. It slides the main info panel out, shows the
        /// banner area unless ads were removed, shows the back image and hides the points label.
        /// CentralLayoutInAnim reverses each of these steps.
        /// </summary>
        void CentralLayoutOutAnim()
        {
            LayoutFadeOutLeft(Resource.Id.layoutLeftInfo);
            if (!boolRemoveAds) { var adLayout = FindViewById<View>(Resource.Id.BannerLayout); adLayout.Visibility = ViewStates.Visible; }
            var menuLogo = FindViewById<ImageView>(Resource.Id.imageBackButton);
            menuLogo.Visibility = ViewStates.Visible;
            var pointHint = FindViewById<TextView>(Resource.Id.tboxPoints);
            pointHint.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Returns to the main menu. The banner area is hidden here whatever boolRemoveAds holds,
        /// and it reappears only when CentralLayoutOutAnim runs.
        /// </summary>
        void CentralLayoutInAnim()
        {
            LayoutFadeInRight(Resource.Id.layoutLeftInfo);
            var adLayout = FindViewById<View>(Resource.Id.BannerLayout);
            adLayout.Visibility = ViewStates.Invisible;
            var menuLogo = FindViewById<ImageView>(Resource.Id.imageBackButton);
            menuLogo.Visibility = ViewStates.Invisible;
            var pointHint = FindViewById<TextView>(Resource.Id.tboxPoints);
            pointHint.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Sets the layout to Gone and plays the slide-out animation. OnBackPressed reads these
        /// Visibility values to decide which panel is open, so panels must be opened and closed
        /// through these helpers or direct Visibility changes.
        /// </summary>
        void LayoutFadeOutLeft(int layout)
        {
            LinearLayout vOut = FindViewById<LinearLayout>(layout);
            vOut.Visibility = ViewStates.Gone;
            Android.Views.Animations.Animation myFadeOutAnimation1 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.fadeoutleft);
            vOut.StartAnimation(myFadeOutAnimation1);
        }

        /// <summary>
        /// Makes the layout visible and slides it in using the fadeinleft animation.
        /// </summary>
        void LayoutFadeInLeft(int layout)
        {
            LinearLayout vIn = FindViewById<LinearLayout>(layout);
            vIn.Visibility = ViewStates.Visible;
            Android.Views.Animations.Animation myFadeInAnimation1 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.fadeinleft);
            vIn.StartAnimation(myFadeInAnimation1);
        }

        /// <summary>
        /// Same as LayoutFadeInLeft but for a TextView, with the start delayed by the given number
        /// of milliseconds.
        /// </summary>
        void TextFadeInLeft(int layout, int delay)
        {
            TextView vIn = FindViewById<TextView>(layout);
            vIn.Visibility = ViewStates.Visible;
            Android.Views.Animations.Animation myFadeInAnimation1 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.fadeinleft);
            myFadeInAnimation1.StartOffset = delay;
            vIn.StartAnimation(myFadeInAnimation1);
        }

        /// <summary>
        /// Opposite direction to LayoutFadeInLeft. OnBackPressed uses it to bring the bonus menu
        /// back.
        /// </summary>
        void LayoutFadeInRight(int layout)
        {
            LinearLayout vIn = FindViewById<LinearLayout>(layout);
            vIn.Visibility = ViewStates.Visible;
            Android.Views.Animations.Animation myFadeInAnimation1 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.fadeinright);
            vIn.StartAnimation(myFadeInAnimation1);
        }

        /// <summary>
        /// Opposite direction to LayoutFadeOutLeft. OnBackPressed uses it to close panels.
        /// </summary>
        void LayoutFadeOutRight(int layout)
        {
            LinearLayout vOut = FindViewById<LinearLayout>(layout);
            vOut.Visibility = ViewStates.Gone;
            Android.Views.Animations.Animation myFadeOutAnimation1 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.fadeoutright);
            vOut.StartAnimation(myFadeOutAnimation1);
        }

        /// <summary>
        /// Slides the game logo in from the side given by left, where true uses Gameswapleft. The
        /// stats box, description and name all share one 500 ms fade-in animation object.
        /// </summary>
        void GameChangeAnimation(bool left)
        {
            Android.Views.Animations.Animation FadeInAnimation = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.FadeIn);
            FadeInAnimation.Duration = 500;
            Android.Views.Animations.Animation SlideInAnimation = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.Gameswapright);
            if (left == true) { SlideInAnimation = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.Gameswapleft); }
            var imageOut = FindViewById<RelativeLayout>(Resource.Id.logoLayout);
            var letterBoxStats = FindViewById<LinearLayout>(Resource.Id.LayoutLeftStatsInfo);
            var tboxGameInfo = FindViewById<TextView>(Resource.Id.tboxInstructions);
            var tboxGameName = FindViewById<TextView>(Resource.Id.tboxGameName);

            imageOut.StartAnimation(SlideInAnimation);
            letterBoxStats.StartAnimation(FadeInAnimation);
            tboxGameInfo.StartAnimation(FadeInAnimation);
            tboxGameName.StartAnimation(FadeInAnimation);
        }

        /// <summary>
        /// Shows the challenge-unlocked box with the given texts, plays the reward sound and blocks
        /// menu buttons. The Close button hides the box and unblocks the buttons.
        /// </summary>
        void FadeInChallengeBox(string title, string challenge, string points)
        {
            boolButtonsEnabled = false;
            var Popup = FindViewById<RelativeLayout>(Resource.Id.popupCHBox);
            var star = FindViewById<ImageView>(Resource.Id.imageLogoStarSmall);
            var ChTitle = FindViewById<TextView>(Resource.Id.tboxPopCHTitle);
            ChTitle.Text = title;
            var ChDes = FindViewById<TextView>(Resource.Id.tboxPopCHChallenge);
            ChDes.Text = challenge;
            var ChPts = FindViewById<TextView>(Resource.Id.tboxPopCHPoints);
            ChPts.Text = points;
            Popup.Visibility = ViewStates.Visible;

            Android.Views.Animations.Animation FadeInAnim1 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.FadeIn);
            FadeInAnim1.Duration = 1000;

            var layout = FindViewById<LinearLayout>(Resource.Id.layoutPopup);
            Android.Views.Animations.Animation FadeInAnim2 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.FadeIn);
            star.StartAnimation(FadeInAnim1);
            layout.StartAnimation(FadeInAnim2);

            PlaySound(FXReward, 1.0f, 0);

            Button btnClose = FindViewById<Button>(Resource.Id.btnPopupClose);
            btnClose.Click += delegate
            {
                Popup.Visibility = ViewStates.Gone;
                boolButtonsEnabled = true;
            };
        }

        /// <summary>
        /// Shows the game-unlocked box. For example, intUnlocked 3 shows "3 of 5 games unlocked."
        /// Buttons stay blocked until its Close button is pressed.
        /// </summary>
        void FadeInGameUnlockBox(string gameName, int intUnlocked)
        {
            boolButtonsEnabled = false;
            var Popup = FindViewById<RelativeLayout>(Resource.Id.popupGameUnlockBox);
            var star = FindViewById<ImageView>(Resource.Id.imageLogoStarSmall);
            var gmTitle = FindViewById<TextView>(Resource.Id.tboxPopupGameTitle);
            gmTitle.Text = gameName;
            var gamesUnlocked = FindViewById<TextView>(Resource.Id.tboxPopupGamesUnlocked);
            gamesUnlocked.Text = intUnlocked.ToString() + " of 5 games unlocked.";
            Popup.Visibility = ViewStates.Visible;

            Android.Views.Animations.Animation FadeInAnim1 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.FadeIn);
            FadeInAnim1.Duration = 1000;
            var layout = FindViewById<LinearLayout>(Resource.Id.layoutPopup);
            Android.Views.Animations.Animation FadeInAnim2 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.FadeIn);
            star.StartAnimation(FadeInAnim1);
            layout.StartAnimation(FadeInAnim2);

            PlaySound(FXReward, 1.0f, 0);

            Button btnClose = FindViewById<Button>(Resource.Id.btnPopupGameClose);
            btnClose.Click += delegate
            {
                Popup.Visibility = ViewStates.Gone;
                boolButtonsEnabled = true;
            };
        }

        /// <summary>
        /// Opens the name entry box and blocks buttons. The keyboard's Done action and the Close
        /// button both save the name through SaveName, hide the box and unblock buttons. It also
        /// records in preferences that the prompt has been shown.
        /// </summary>
        void FadeInNameBox()
        {
            boolButtonsEnabled = false;
            var Popup = FindViewById<RelativeLayout>(Resource.Id.popupSetYourName);
            var star = FindViewById<ImageView>(Resource.Id.imageLogoStarSmall);
            Popup.Visibility = ViewStates.Visible;

            Android.Views.Animations.Animation FadeInAnim1 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.FadeIn);
            FadeInAnim1.Duration = 1000;
            var layout = FindViewById<LinearLayout>(Resource.Id.layoutPopup);
            Android.Views.Animations.Animation FadeInAnim2 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.FadeIn);
            star.StartAnimation(FadeInAnim1);
            layout.StartAnimation(FadeInAnim2);

            PlaySound(FXReward, 1.0f, 0);

            Button btnClose = FindViewById<Button>(Resource.Id.btnPopupNameClose);
            EditText tex = FindViewById<EditText>(Resource.Id.tboxName);
            tex.ImeOptions = ImeAction.Done;
            // LoadData loads strName with an empty-string default before this can run, so Length
            // is defined. Only names longer than one character are filled in.
            if (strName.Length > 1) { tex.Text = strName; }

            tex.EditorAction += (object sender, TextView.EditorActionEventArgs e) =>
            {
                // Only the Done action closes the box. Any other editor action is left unhandled,
                // so the default handling applies.
                if (e.ActionId == ImeAction.Done)
                {
                    SaveName(tex.Text);
                    strName = tex.Text;
                    Popup.Visibility = ViewStates.Gone;
                    boolButtonsEnabled = true;
                    var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(tex.WindowToken, 0);
                }
                else { e.Handled = false; }
            };

            btnClose.Click += delegate
            {
                SaveName(tex.Text);
                strName = tex.Text;
                Popup.Visibility = ViewStates.Gone;
                boolButtonsEnabled = true;
            };

            // Written as soon as the box opens, not when a name is saved. LoadData then skips the
            // automatic prompt on every later launch.
            ISharedPreferences OptionStat = Android.App.Application.Context.GetSharedPreferences("Options", FileCreationMode.Private);
            var prefsEditor = OptionStat.Edit();
            prefsEditor.PutBoolean("AskedNameInitial", true);
            prefsEditor.Commit();
        }

        /// <summary>
        /// Any touch that reaches the activity hides the keyboard opened for the name field, then
        /// passes on to the default handling.
        /// </summary>
        public override bool OnTouchEvent(Android.Views.MotionEvent e)
        {
            EditText tex = FindViewById<EditText>(Resource.Id.tboxName);

            var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(tex.WindowToken, 0);

            return base.OnTouchEvent(e);
        }

        //[Save/Load Data methods]_______________________________________________________________________________________
        public static void CheckChallenges(bool BTO, DateTime d)
        {
            // Public static entry point for recording a finished game. In order it pays the
            // first-game reward, counts the game, updates the daily streak, which may pay the
            // 7-day reward, and, when BTO is true, pays the better-than-odds reward. d is the date
            // of the game.
            CheckFirstGame();
            UpdateTotalGames();
            SaveDateOfLastGame(d);
            if (BTO) CheckBTO();
        }

        public static void CheckFirstGame()
        {
            // Pays 50 points the first time only. The flag is saved before the points are
            // credited.
            if (boolCH_FirstGame == false)
            {
                boolCH_FirstGame = true;
                SaveChallenges();
                UpdatePoints(50);
            }
        }

        public static void CheckBTO()
        {
            // Pays 50 points the first time a game is reported with BTO true, and does nothing
            // after that.
            if (boolCH_BTO == false)
            {
                boolCH_BTO = true;
                SaveChallenges();
                UpdatePoints(50);
            }
        }

        /// <summary>
        /// Pays 500 only when the streak is exactly 7. For example, going from 6 to 7 pays, while a
        /// streak that moves from 7 to 8 does not pay again.
        /// </summary>
        static void Check7Days(int intDaysInARow)
        {
            if (boolCH_7Days == false) { if (intDaysInARow == 7) { boolCH_7Days = true; SaveChallenges(); UpdatePoints(500); } }
        }

        /// <summary>
        /// Brings intTotalGames up to the number of '~' characters in the saved "PointsHistory"
        /// string. It never lowers the count. For example, "a~b~c~" counts 3. It then pays the
        /// 50-game and 100-game rewards once each.
        /// </summary>
        void CheckGameCount()
        {
            ISharedPreferences ScoreStats = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            string strPointsHistory = ScoreStats.GetString("PointsHistory", null);
            try 
            { 
                if (strPointsHistory != null)
                {
                    int c = 0;
                    foreach (char ch in strPointsHistory)
                    {
                        if (ch == '~') { c++; }
                    }

                    // Raises the count only when the history holds more entries, so a larger value
                    // kept by UpdateTotalGames wins.
                    if (c > intTotalGames) { intTotalGames = c; }
                }
            }
            catch { }

            if (boolCH_50G == false) { if(intTotalGames >= 50) { boolCH_50G = true; SaveChallenges(); UpdatePoints(50); } }
            if (boolCH_100G == false) { if(intTotalGames >= 100) { boolCH_100G = true; SaveChallenges(); UpdatePoints(100); } }
        }

        /// <summary>
        /// The first redemption of any kind pays 1000 points. A charitable redemption also pays
        /// 5000 the first time.
        /// </summary>
        public void CheckRedemption(bool isCharitable)
        {
            if(boolCH_RedeemFirst == false) { boolCH_RedeemFirst = true; SaveChallenges(); UpdatePoints(1000); }
            if(isCharitable == true) { if(boolCH_RedeemCharity == false) { boolCH_RedeemCharity = true; SaveChallenges(); UpdatePoints(5000); } }
        }

        /// <summary>
        /// Simple result dialog whose title is chosen by success.
        /// </summary>
        void BonusPopupResult(string strMessage, bool success)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            builder.SetTitle("Congratulations!");
            if (success == false) { builder.SetTitle("Whoops!"); }
            builder.SetMessage(strMessage);
            builder.SetNegativeButton("OK", (senderAlert, args) => { });
            Android.App.Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Opens the social-media bonus dialog. PopulateCodeList(0) is started before the dialog
        /// shows. On submit, a 7-character code is checked, and a valid one pays 1000 points and is
        /// recorded through SaveBonuses.
        /// </summary>
        void BonusSocial()
        {
            RaldaTro.FirebaseCodeCheck fCheck = new RaldaTro.FirebaseCodeCheck();
            fCheck.PopulateCodeList(0); //0 = Insta

            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            builder.SetTitle("Social Media Bonus");
            EditText et = new EditText(this);
            et.SetPadding(20, 0, 20, 0);
            // The field accepts at most 8 characters, but only exactly 7 are sent for checking
            // below.
            et.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(8) });
            et.Gravity = Android.Views.GravityFlags.CenterHorizontal;
            builder.SetMessage("1. Follow Example Studio on Instagram" + System.Environment.NewLine + "2. PM us to receive a code for your points!" + System.Environment.NewLine + "3: Enter code here:" + System.Environment.NewLine);
            builder.SetView(et);
            builder.SetNeutralButton("View Insta", (senderAlert, args) => 
            {
                try
                {
                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://www.instagram.com/example_studio_apps/"));
                    intent.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(intent);
                }
                catch { Toast.MakeText(this, "A problem occured, please try again later.", ToastLength.Long).Show(); }
            });
            builder.SetPositiveButton("Submit Code", async (senderAlert, args) => { 
                try{
                    string strCode = et.Text;
                    // Wrong-length entries fail without calling CheckBonusCode. For example,
                    // "ABC123" with 6 characters is rejected at once, while "ABC1234" is sent for
                    // checking.
                    if(strCode.Length == 7) { bool blnResult = await fCheck.CheckBonusCode(strCode); if(blnResult == true) { BonusPopupResult("Bonus applied succesfully!", true); UpdatePoints(1000); boolBO_Social = true; SaveBonuses(); } else { BonusPopupResult("That code isn't valid.", false); } }
                    else { BonusPopupResult("That code isn't valid.", false); }
                }
                catch { BonusPopupResult("A problem occured. Please try again later! If this keeps happening contact us at support@studio.example", false); }
            });
            builder.SetNegativeButton("Cancel", (senderAlert, args) => { });
            Android.App.Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Same flow as BonusSocial but with code list 1 and a 5000-point reward, recorded under
        /// boolBO_RR.
        /// </summary>
        void BonusRR()
        {
            RaldaTro.FirebaseCodeCheck fCheck = new RaldaTro.FirebaseCodeCheck();
            fCheck.PopulateCodeList(1); //1 = Rice Race

            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            builder.SetTitle("Rice Race Bonus");
            EditText et = new EditText(this);
            et.SetPadding(20, 0, 20, 0);
            et.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(8) });
            et.Gravity = Android.Views.GravityFlags.CenterHorizontal;
            builder.SetMessage("1. Download the 'Are You Psychic' app" + System.Environment.NewLine + "2. Score 11 or more in an official test to become Verified" + System.Environment.NewLine + "3. Email or PM us with your AYP username or a screenshot of your scores page to receive a code for your points." + System.Environment.NewLine + "4: Enter code here:" + System.Environment.NewLine);
            builder.SetView(et);
            builder.SetNeutralButton("Get App", (senderAlert, args) =>
            {
                try
                {
                    // Tries the Play Store app URI first. When no app can handle it,
                    // ActivityNotFoundException switches to the web address.
                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.examplestudio.areyoupsychic"));
                    intent.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(intent);
                }
                catch (Android.Content.ActivityNotFoundException)
                {
                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=com.examplestudio.areyoupsychic"));
                    intent.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(intent);
                }
            });
            builder.SetPositiveButton("Submit Code", async (senderAlert, args) => {
                try
                {
                    string strCode = et.Text;
                    if (strCode.Length == 7) { bool blnResult = await fCheck.CheckBonusCode(strCode); if (blnResult == true) { BonusPopupResult("Bonus applied succesfully!", true); UpdatePoints(5000); boolBO_RR = true; SaveBonuses(); } else { BonusPopupResult("That code isn't valid.", false); } }
                    else { BonusPopupResult("That code isn't valid.", false); }
                }
                catch { BonusPopupResult("A problem occured. Please try again later! If this keeps happening contact us at support@studio.example", false); }
            });
            builder.SetNegativeButton("Cancel", (senderAlert, args) => { });
            Android.App.Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Buys the 10k pack and credits 10000 points when the purchase returns true. The click
        /// handler calls this only while boolOnline is true, which UpdatePoints also needs in order
        /// to credit anything.
        /// </summary>
        async void PurchaseBonusPoints10k()
        {
            RiceRace.Billing b = new RiceRace.Billing();

            // PurchaseItemAsync gets true as its second argument for point packs and charms, and
            // false only for the ad-removal product.
            bool blnResult = await b.PurchaseItemAsync("pmg_bonus_10k", true);

            if (blnResult == true)
            {
                ShowPopup("Success!", "You received 10,000 bonus points!");
                UpdatePoints(10000);
            }
            else { Toast.MakeText(this, "Purchase cancelled.", ToastLength.Long).Show(); }
        }

        /// <summary>
        /// Same flow as the 10k pack, with the "pmg_bonus_50k" product and 50000 points.
        /// </summary>
        async void PurchaseBonusPoints50k()
        {
            RiceRace.Billing b = new RiceRace.Billing();

            bool blnResult = await b.PurchaseItemAsync("pmg_bonus_50k", true);

            if (blnResult == true)
            {
                ShowPopup("Success!", "You received 50,000 bonus points!");
                UpdatePoints(50000);
            }
            else { Toast.MakeText(this, "Purchase cancelled.", ToastLength.Long).Show(); }
        }

        /// <summary>
        /// Same flow as the 10k pack, with the "pmg_bonus_100k" product and 100000 points.
        /// </summary>
        async void PurchaseBonusPoints100k()
        {
            RiceRace.Billing b = new RiceRace.Billing();

            bool blnResult = await b.PurchaseItemAsync("pmg_bonus_100k", true);

            if (blnResult == true)
            {
                ShowPopup("Success!", "You received 100,000 bonus points!");
                UpdatePoints(100000);
            }
            else { Toast.MakeText(this, "Purchase cancelled.", ToastLength.Long).Show(); }
        }

        /// <summary>
        /// Buys the ad-removal product. On success it shows the store message and runs RemoveAds,
        /// which hides ads and relabels the upgrade button as Donate.
        /// </summary>
        async void UpgradeAdFree()
        {
            RiceRace.Billing b = new RiceRace.Billing();

            bool blnResult = await b.PurchaseItemAsync("pmg_remove_ads", false);

            if (blnResult == true)
            {
                ShowPopup("Upgrade Successful", b.strRemoveAdsMessage);
                RemoveAds();
                boolRemoveAds = true;
                Button UpgButt = FindViewById<Button>(Resource.Id.UpgradeAdFree);
                UpgButt.Text = "Donate";
                TextView UpgText = FindViewById<TextView>(Resource.Id.tboxUpgradeAdFreeText);
                UpgText.Text = "Donate via our wesite to support our apps!";
            }
            else { Toast.MakeText(this, "Purchase cancelled.", ToastLength.Long).Show(); }
        }
        
        /// <summary>
        /// Runs one charm purchase and reports the result to the player, but leaves intCharms
        /// unchanged. The caller adds the count when the returned bool is true.
        /// </summary>
        async Task<bool> PurchaseSingleCharm(string charm, string productID)
        {
            RiceRace.Billing b = new RiceRace.Billing();

            bool blnResult = await b.PurchaseItemAsync(productID, true);

            if (blnResult == true)
            {
                ShowPopup("Success!", "You received " + charm + " Charms!");
            }
            else { Toast.MakeText(this, "Purchase cancelled.", ToastLength.Long).Show(); }

            return blnResult;
        }

        /// <summary>
        /// Runs the all-charms purchase and reports the result. The caller fills every charm to 5
        /// when it returns true.
        /// </summary>
        async Task<bool> PurchaseAllCharms()
        {
            RiceRace.Billing b = new RiceRace.Billing();

            bool blnResult = await b.PurchaseItemAsync("pmg_all_charms", true);

            if (blnResult == true)
            {
                ShowPopup("Success!", "You maxed out your Charms!");
            }
            else { Toast.MakeText(this, "Purchase cancelled.", ToastLength.Long).Show(); }

            return blnResult;
        }

        /// <summary>
        /// Puts the app into ad-free mode. It hides any banner, drops the loaded interstitial and
        /// relabels the upgrade controls. The upgrade button's handler then opens the donate page,
        /// because boolRemoveAds is true.
        /// </summary>
        void RemoveAds()
        {
            boolRemoveAds = true;

            if (_adView != null) { _adView.Visibility = ViewStates.Invisible; }

            _adInterstitial = null;

            Button UpgButt = FindViewById<Button>(Resource.Id.UpgradeAdFree);
            UpgButt.Text = "Donate";
            TextView UpgText = FindViewById<TextView>(Resource.Id.tboxUpgradeAdFreeText);
            UpgText.Text = "Donate via our wesite to support our apps!";
        }

        /// <summary>
        /// Offers one charm for points. A full count of 5 is refused up front, and the balance is
        /// checked only when Confirm is pressed. For example, cost 2000 with 2500 points leaves 500
        /// and adds one charm, while 1500 points opens InsufficientPoints instead.
        /// </summary>
        void RedeemCharm(int cost, int charm, string charmName)
        {
            if(intCharms[charm] == 5)
            {
                ShowPopup("Maxed Out", "You already have the maximum of 5 of this Charm!");
            }
            else
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
                builder.SetTitle("Acquire Charm");
                builder.SetMessage("Exchange " + cost.ToString() + " points for an extra " + charmName + " charm?");
                builder.SetPositiveButton("Confirm", (senderAlert, args) => {
                    if(intPoints >= cost)
                    {
                        PlaySound(FXReward, 1.0f, 0);
                        // SpendPoints does not check the balance, so the intPoints >= cost test
                        // above is the only guard.
                        SpendPoints(cost);
                        if (charm == 0) { intCharms[0]++; }
                        if (charm == 1) { intCharms[1]++; }
                        if (charm == 2) { intCharms[2]++; }
                        // The count is saved first and then redrawn in the charms panel.
                        SaveCharms();
                        LoadCharmNumbers();
                    }
                    else
                    {
                        InsufficientPoints();
                    }
                });

                builder.SetNegativeButton("Cancel", (senderAlert, args) => { });
                Android.App.Dialog dialog = builder.Create();
                dialog.Show();
            }
        }

        /// <summary>
        /// Fills all three charms to 5 for 50000 points. The message shows what will be added. For
        /// example, counts of 1, 3 and 5 give 4, 2 and 0.
        /// </summary>
        void RedeemTopUpAllCharms()
        {
            if (intCharms[0] == 5 && intCharms[1] == 5 && intCharms[2] == 5)
            {
                ShowPopup("Maxed Out", "You already have the maximum of all Charms!");
            }
            else
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
                int intOwedTT = 5 - intCharms[0];
                int intOwedGD = 5 - intCharms[1];
                int intOwedAB = 5 - intCharms[2];
                string strOwed = intOwedTT.ToString() + " Time-Turner Charms, " + intOwedGD.ToString() + " Guidance Charms and " + intOwedAB.ToString() + " Abundance Charms.";
                builder.SetTitle("Acquire Charms");
                builder.SetMessage("Exchange 50,000 points to top up all Charms? You will receive " + strOwed);
                builder.SetPositiveButton("Confirm", (senderAlert, args) => {
                    if (intPoints >= 50000)
                    {
                        PlaySound(FXReward, 1.0f, 0);
                        SpendPoints(50000);
                        intCharms[0] = intCharms[1] = intCharms[2] = 5;
                        SaveCharms();
                        LoadCharmNumbers();
                    }
                    else
                    {
                        InsufficientPoints();
                    }
                });

                builder.SetNegativeButton("Cancel", (senderAlert, args) => { });
                Android.App.Dialog dialog = builder.Create();
                dialog.Show();
            }
        }

        //Charm IAPs
        async void PurchaseTimeTurnersAsync()
        {
            // One purchase adds 3 Time-Turners, capped at 5. Counts of 3 or 4 first ask for
            // confirmation, because fewer than 3 would be added. For example, 4 says 1 more, and 2
            // buys at once and ends at 5.
            if (boolOnline == true)
            {
                if (intCharms[0] == 5)
                {
                    ShowPopup("Maxed Out", "You already have the maximum of 5 of this Charm!");
                }
                else if (intCharms[0] > 2)
                {
                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
                    builder.SetTitle("Acquire Charms");
                    builder.SetMessage("You already have " + intCharms[0].ToString() + " out of 5 Time-Turner Charms, so will receive " + (5 - intCharms[0]).ToString() + " more for this purchase. Would you like to proceed?");
                    builder.SetPositiveButton("Confirm", async (senderAlert, args) =>
                    {
                        bool blnResult = await PurchaseSingleCharm("Time-Turner", "pmg_single_charm");
                        if (blnResult == true)
                        {
                            intCharms[0] += 3;
                            // The cap keeps the count at most 5 when the purchase adds more than
                            // the remaining room.
                            if (intCharms[0] > 5) { intCharms[0] = 5; }
                            SaveCharms();
                            LoadCharmNumbers();
                        }
                    });

                    builder.SetNegativeButton("Cancel", (senderAlert, args) => { });
                    Android.App.Dialog dialog = builder.Create();
                    dialog.Show();
                }
                else
                {
                    bool blnResult = await PurchaseSingleCharm("Time-Turner", "pmg_single_charm");
                    if (blnResult == true)
                    {
                        intCharms[0] += 3;
                        if (intCharms[0] > 5) { intCharms[0] = 5; }
                        SaveCharms();
                        LoadCharmNumbers();
                    }
                }
            }
            else
            {
                ShowPopup("Internet Required", "Please check your connection settings and try again.");
            }
        }

        async void Purchase5050Async()
        {
            // One purchase adds 2 Guidance charms, capped at 5. Only a count of 4 asks for
            // confirmation first. For example, 3 buys at once and ends at 5.
            if (boolOnline == true)
            {
                if (intCharms[1] == 5)
                {
                    ShowPopup("Maxed Out", "You already have the maximum of 5 of this Charm!");
                }
                else if (intCharms[1] == 4)
                {
                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
                    builder.SetTitle("Acquire Charms");
                    builder.SetMessage("You already have 4 out of 5 Guidance Charms, so will receive 1 Charm for this purchase.");
                    builder.SetPositiveButton("Confirm", async (senderAlert, args) =>
                    {
                        bool blnResult = await PurchaseSingleCharm("Guidance", "pmg_single_charm");
                        if (blnResult == true)
                        {
                            intCharms[1] += 2;
                            if (intCharms[1] > 5) { intCharms[1] = 5; }
                            SaveCharms();
                            LoadCharmNumbers();
                        }
                    });

                    builder.SetNegativeButton("Cancel", (senderAlert, args) => { });
                    Android.App.Dialog dialog = builder.Create();
                    dialog.Show();
                }
                else
                {
                    bool blnResult = await PurchaseSingleCharm("Guidance", "pmg_single_charm");
                    if (blnResult == true)
                    {
                        intCharms[1] += 2;
                        if (intCharms[1] > 5) { intCharms[1] = 5; }
                        SaveCharms();
                        LoadCharmNumbers();
                    }
                }
            }
            else
            {
                ShowPopup("Internet Required", "Please check your connection settings and try again.");
            }
        }

        async void PurchaseDoublePointsAsync()
        {
            // One purchase adds 1 Abundance charm, so there is no partial case to confirm. Only a
            // full count of 5 is refused.
            if (boolOnline == true)
            {
                if (intCharms[2] == 5)
                {
                    ShowPopup("Maxed Out", "You already have the maximum of 5 of this Charm!");
                }
                else
                {
                    bool blnResult = await PurchaseSingleCharm("Abundance", "pmg_single_charm");
                    if (blnResult == true)
                    {
                        intCharms[2]++;
                        if (intCharms[2] > 5) { intCharms[2] = 5; }
                        SaveCharms();
                        LoadCharmNumbers();
                    }
                }
            }
            else
            {
                ShowPopup("Internet Required", "Please check your connection settings and try again.");
            }
        }

        void PurchaseTopUpAllCharms()
        {
            // Fills all charms through the store. Unlike RedeemTopUpAllCharms, it does not refuse
            // when every charm is already at 5. The dialog then lists 0 of each.
            if(boolOnline == true)
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
                int intOwedTT = 5 - intCharms[0];
                int intOwedGD = 5 - intCharms[1];
                int intOwedAB = 5 - intCharms[2];
                string strOwed = intOwedTT.ToString() + " Time-Turner Charms, " + intOwedGD.ToString() + " Guidance Charms and " + intOwedAB.ToString() + " Abundance Charms.";
                builder.SetTitle("Acquire Charms");
                builder.SetMessage("Fill up all Charms to the maximum? You will receive " + strOwed);
                builder.SetPositiveButton("Confirm", async (senderAlert, args) => {
                    bool blnResult = await PurchaseAllCharms();
                    if (blnResult == true)
                    {
                        intCharms[0] = intCharms[1] = intCharms[2] = 5;
                        SaveCharms();
                        LoadCharmNumbers();
                    }
                });

                builder.SetNegativeButton("Cancel", (senderAlert, args) => { });
                Android.App.Dialog dialog = builder.Create();
                dialog.Show();
            }
            else
            {
                ShowPopup("Internet Required", "Please check your connection settings and try again.");
            }
        }

        /// <summary>
        /// Asks to confirm a points donation. It checks the balance at confirm time, then hands off
        /// to GetContactDetails, where the points are actually spent.
        /// </summary>
        void RedeemCharity(int donation, int cause, string charity)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            builder.SetTitle("Donate Points");
            builder.SetMessage("Are you sure you would like to donate " + donation.ToString() + " points to " + charity + "?");
            builder.SetPositiveButton("Confirm", (senderAlert, args) => {
                if (intPoints >= donation)
                {
                    GetContactDetails(donation, cause);
                }
                else
                {
                    InsufficientPoints();
                }
            });

            builder.SetNegativeButton("Cancel", (senderAlert, args) => { });
            Android.App.Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Asks for an optional social handle after a donation. Either button sends the redemption
        /// through RedeemPoints, spends the points and triggers the charity reward. Close adds "n/a
        /// " after the username and after the name in the text it sends.
        /// </summary>
        void GetContactDetails(int donation, int cause)
        {
            PlaySound(FXReward, 1.0f, 0);
            RaldaTro.FirebaseCodeCheck fCheck = new RaldaTro.FirebaseCodeCheck();
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            builder.SetTitle("Thank you!");
            EditText et = new EditText(this);
            et.SetPadding(20, 0, 20, 0);
            et.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(8) });
            et.Gravity = Android.Views.GravityFlags.CenterHorizontal;
            et.Hint = "@insta_name";
            builder.SetMessage("Thank you for your donation, you're amazing!! We announce all our donations on social media at the end of each quarter. Please enter your Instagram handle if you would like to be tagged and credited in the post!" + System.Environment.NewLine);
            builder.SetView(et);
            builder.SetPositiveButton("Submit", (senderAlert, args) => { 
                string strUserContactDetails = strUsername + " " + strName + " " + et.Text;
                fCheck.RedeemPoints(cause, strUserContactDetails);
                SpendPoints(donation);
                CheckRedemption(true);
            });
            builder.SetNegativeButton("Close", (senderAlert, args) => { 
                string strUserContactDetails = strUsername + "n/a " + strName + "n/a " + et.Text;
                fCheck.RedeemPoints(cause, strUserContactDetails);
                SpendPoints(donation);
                CheckRedemption(true);
            });
            Android.App.Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Tells the player the balance is too low. "Get Bonus Points" slides out layoutLeftBonus
        /// and slides in layoutLeftIntro, the panel with the point packs.
        /// </summary>
        void InsufficientPoints()
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            builder.SetTitle("Insufficient Points");
            builder.SetMessage("You don't have enough points! Earn more by completing games and challenges or purchase additional points from the Bonus menu.");
            builder.SetPositiveButton("Get Bonus Points", (senderAlert, args) => {
                LayoutFadeOutLeft(Resource.Id.layoutLeftBonus);
                LayoutFadeInLeft(Resource.Id.layoutLeftIntro);
            });

            builder.SetNegativeButton("Cancel", (senderAlert, args) => { });
            Android.App.Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Stores the three player preferences and the ad-free flag in "Options". Commit writes
        /// synchronously.
        /// </summary>
        private void saveOptions()
        {
            ISharedPreferences OptionStat = Android.App.Application.Context.GetSharedPreferences("Options", FileCreationMode.Private);
            var prefsEditor = OptionStat.Edit();
            prefsEditor.PutBoolean("MusicOn", boolMusicOn);
            prefsEditor.PutBoolean("SoundOn", boolSoundOn);
            prefsEditor.PutBoolean("VibrateOn", boolVibrationOn);
            prefsEditor.PutBoolean("RemoveAds", boolRemoveAds);
            prefsEditor.Commit();
        }

        /// <summary>
        /// Rewrites all seven challenge flags at once, so every flag in memory must be loaded
        /// before any Check method runs. LoadChallenges calls CheckGameCount only after its loads
        /// for this reason.
        /// </summary>
        public static void SaveChallenges()
        {
            ISharedPreferences ChallengesPref = Android.App.Application.Context.GetSharedPreferences("Challenges", FileCreationMode.Private);
            var prefsEditor = ChallengesPref.Edit();
            prefsEditor.PutBoolean("FirstGame", boolCH_FirstGame);
            prefsEditor.PutBoolean("BTO", boolCH_BTO);
            prefsEditor.PutBoolean("7Days", boolCH_7Days);
            prefsEditor.PutBoolean("50G", boolCH_50G);
            prefsEditor.PutBoolean("100G", boolCH_100G);
            prefsEditor.PutBoolean("RedeemFirst", boolCH_RedeemFirst);
            prefsEditor.PutBoolean("RedeemCharity", boolCH_RedeemCharity);
            prefsEditor.Commit();
        }

        /// <summary>
        /// Marks a challenge's popup as shown under "shown" plus the given text. For example,
        /// "boolCH_BTO" becomes the key "shownboolCH_BTO" in "Challenges".
        /// </summary>
        public static void SaveChallengeBoxShown(string s)
        {
            string strS = "shown" + s;
            ISharedPreferences ChallengesPref = Android.App.Application.Context.GetSharedPreferences("Challenges", FileCreationMode.Private);
            var prefsEditor = ChallengesPref.Edit();
            prefsEditor.PutBoolean(strS, true);
            prefsEditor.Commit();
        }

        /// <summary>
        /// Returns false for a key that was never saved, so the popup for an earned challenge shows
        /// once.
        /// </summary>
        public static bool LoadChallengeBoxShown(string s)
        {
            string strS = "shown" + s;
            ISharedPreferences ChallengesPref = Android.App.Application.Context.GetSharedPreferences("Challenges", FileCreationMode.Private);
            return ChallengesPref.GetBoolean(strS, false);
        }

        /// <summary>
        /// Same "shown" prefix, but with an integer and in the "Scores" file. For example, 3
        /// becomes "shown3", which cannot clash with the challenge keys.
        /// </summary>
        public static void SaveScoreBoxShown(int s)
        {
            string strS = "shown" + s.ToString();
            ISharedPreferences ScoreStats = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            var prefsEditor = ScoreStats.Edit();
            prefsEditor.PutBoolean(strS, true);
            prefsEditor.Commit();
        }

        /// <summary>
        /// Returns false until SaveScoreBoxShown has run for the same number.
        /// </summary>
        public static bool LoadScoreBoxShown(int s)
        {
            string strS = "shown" + s.ToString();
            ISharedPreferences ScoreStats = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            return ScoreStats.GetBoolean(strS, false);
        }

        /// <summary>
        /// Cleans and stores the display name. Empty input becomes "Anonymous", names are cut to 25
        /// characters and then newlines are removed. The unique id is created only while
        /// strUsername is empty, and never changes after that.
        /// </summary>
        private static void SaveName(string input)
        {
            ISharedPreferences IDPref = Android.App.Application.Context.GetSharedPreferences("ID", FileCreationMode.Private);
            var prefsEditor = IDPref.Edit();
            if (input.Length > 0) { strName = input; }
            else { strName = "Anonymous"; }
            // Cutting happens before newlines are removed, so a name with newlines can end up
            // shorter than 25 characters.
            if (strName.Length > 25) { strName = strName.Substring(0, 25); }
            // Check input method for new lines
            if (strName.Contains("\n")) { strName = strName.Replace("\n", string.Empty); }

            prefsEditor.PutString("name", strName);
            if (strUsername.Length == 0)
            {
                // The id is the cleaned name followed by a 12-digit UTC timestamp. "hh" is the
                // 12-hour clock value.
                strUsername = (strName + DateTime.UtcNow.ToString("yyMMddhhmmss"));
                prefsEditor.PutString("uniqueID", strUsername);
            }
            prefsEditor.Commit();
        }

        /// <summary>
        /// Opens the name entry box.
        /// </summary>
        void AskName()
        {
            FadeInNameBox();
        }

        /// <summary>
        /// Reloads the challenge flags, settles the game-count rewards, updates the challenge
        /// checkboxes, and then opens the unlock box for an earned challenge not yet announced.
        /// Each announced challenge is marked shown, so its box appears once.
        /// </summary>
        void LoadChallenges()
        {
            ISharedPreferences ChallengesPref = Android.App.Application.Context.GetSharedPreferences("Challenges", FileCreationMode.Private);
            boolCH_FirstGame = ChallengesPref.GetBoolean("FirstGame", false);
            boolCH_BTO = ChallengesPref.GetBoolean("BTO", false); 
            boolCH_7Days = ChallengesPref.GetBoolean("7Days", false);
            boolCH_50G = ChallengesPref.GetBoolean("50G", false);
            boolCH_100G = ChallengesPref.GetBoolean("100G", false);
            boolCH_RedeemFirst = ChallengesPref.GetBoolean("RedeemFirst", false);
            boolCH_RedeemCharity = ChallengesPref.GetBoolean("RedeemCharity", false);
            CheckGameCount(); // Only once the flags are loaded, as it saves them all
            UpdateCBox(Resource.Id.cbox_CH_1, boolCH_FirstGame);
            UpdateCBox(Resource.Id.cbox_CH_3, boolCH_50G);
            UpdateCBox(Resource.Id.cbox_CH_2, boolCH_BTO);
            UpdateCBox(Resource.Id.cbox_CH_5, boolCH_RedeemFirst);
            UpdateCBox(Resource.Id.cbox_CH_7, boolCH_7Days);
            UpdateCBox(Resource.Id.cbox_CH_6, boolCH_RedeemCharity);

            // These hold the text for the unlock box. Each matching line below overwrites them.
            string strTitle = "Challenge Unlocked";
            string strChallenge = "";
            string strPoints = "";
            bool blnShowOnce = false;

            if (boolCH_FirstGame == true) { if (LoadChallengeBoxShown("boolCH_FirstGame") == false) { blnShowOnce = true; strChallenge = "'Play your first game'"; strPoints = "+50"; SaveChallengeBoxShown("boolCH_FirstGame"); } }
            if (boolCH_BTO == true) { if (LoadChallengeBoxShown("boolCH_BTO") == false) { blnShowOnce = true; strChallenge = "'Score better than odds'"; strPoints = "+50"; SaveChallengeBoxShown("boolCH_BTO"); } }
            if (boolCH_7Days == true) { if (LoadChallengeBoxShown("boolCH_7Days") == false) { blnShowOnce = true; strChallenge = "'Play 7 days in a row'"; strPoints = "+500"; SaveChallengeBoxShown("boolCH_7Days"); } }
            if (boolCH_50G == true) { if (LoadChallengeBoxShown("boolCH_50G") == false) { blnShowOnce = true; strChallenge = "'Play 50 games'"; strPoints = "+50"; SaveChallengeBoxShown("boolCH_50G"); } }
            if (boolCH_100G == true) { if (LoadChallengeBoxShown("boolCH_100G") == false) { blnShowOnce = true; strChallenge = "'Play 100 games'"; strPoints = "+100"; SaveChallengeBoxShown("boolCH_100G"); } }
            if (boolCH_RedeemFirst == true) { if (LoadChallengeBoxShown("boolCH_RedeemFirst") == false) { blnShowOnce = true; strChallenge = "'Redeem points'"; strPoints = "+1000"; SaveChallengeBoxShown("boolCH_RedeemFirst"); } }
            if (boolCH_RedeemCharity == true) { if (LoadChallengeBoxShown("boolCH_RedeemCharity") == false) { blnShowOnce = true; strChallenge = "'Redeem points for charity'"; strPoints = "+5000"; SaveChallengeBoxShown("boolCH_RedeemCharity"); } }

            if(blnShowOnce == true) { FadeInChallengeBox(strTitle, strChallenge, strPoints); }
        }

        /// <summary>
        /// Reads the claimed bonus flags, shows the streak multiplier (for example 1.3 shows as
        /// "1.3x") and disables any bonus button already claimed. Buttons are only ever disabled
        /// here, never enabled again.
        /// </summary>
        void LoadBonuses()
        {
            ISharedPreferences ChallengesPref = Android.App.Application.Context.GetSharedPreferences("Challenges", FileCreationMode.Private);
            boolBO_RR = ChallengesPref.GetBoolean("BonusRR1000", false);
            boolBO_Social = ChallengesPref.GetBoolean("BonusInsta", false);

            var multiBox = FindViewById<TextView>(Resource.Id.tboxMultiplierValue);
            multiBox.Text = dblMultiplier.ToString() + "x";

            Button BO_RR = FindViewById<Button>(Resource.Id.RiceRaceBonus);
            if (boolBO_RR == true)
            {
                BO_RR.Alpha = 0.5f;
                BO_RR.Enabled = false;
            }

            Button BO_Soc = FindViewById<Button>(Resource.Id.SocialBonus);
            if (boolBO_Social == true)
            {
                BO_Soc.Alpha = 0.5f;
                BO_Soc.Enabled = false;
            }
        }

        /// <summary>
        /// Redraws the three charm lines with their current counts out of 5. It runs after every
        /// change to intCharms.
        /// </summary>
        void LoadCharmNumbers()
        {
            var c1 = FindViewById<TextView>(Resource.Id.tboxCharm1);
            c1.Text = "TIMETURNER(" + intCharms[0].ToString() + "/5) - Try your last answer again.";
            var c2 = FindViewById<TextView>(Resource.Id.tboxCharm2);
            c2.Text = "GUIDANCE (" + intCharms[1].ToString() + "/5) - Reduce this round to two possible choices.";
            var c3 = FindViewById<TextView>(Resource.Id.tboxCharm3);
            c3.Text = "ABUNDANCE (" + intCharms[2].ToString() + "/5) - Increase your points multiplier to 2x for the current game.";
        }

        /// <summary>
        /// Saves the claim flags and then calls LoadBonuses, so a newly claimed button is disabled
        /// straight away.
        /// </summary>
        void SaveBonuses()
        {
            ISharedPreferences ChallengesPref = Android.App.Application.Context.GetSharedPreferences("Challenges", FileCreationMode.Private);
            var prefsEditor = ChallengesPref.Edit();
            prefsEditor.PutBoolean("BonusRR1000", boolBO_RR);
            prefsEditor.PutBoolean("BonusInsta", boolBO_Social);
            prefsEditor.Commit();
            LoadBonuses();
        }

        /// <summary>
        /// Sets a challenge checkbox to match its flag.
        /// </summary>
        void UpdateCBox(int i, bool b)
        {
            CheckBox cBox = FindViewById<CheckBox>(i);
            cBox.Checked = b;
        }

        /// <summary>
        /// Stores the three charm counts under the keys that LoadData reads back.
        /// </summary>
        public static void SaveCharms()
        {
            ISharedPreferences CharmStats = Android.App.Application.Context.GetSharedPreferences("CharmStats", FileCreationMode.Private);
            var prefsEditor = CharmStats.Edit();
            prefsEditor.PutInt("TimeTurner", intCharms[0]);
            prefsEditor.PutInt("5050", intCharms[1]);
            prefsEditor.PutInt("Double", intCharms[2]);
            prefsEditor.Commit();
        }

        /// <summary>
        /// Fills the static state from preferences and updates the points label and name prompt. It
        /// is async void, so its callers continue at the first await, while the store checks
        /// whether ads were removed.
        /// </summary>
        private async void LoadData()
        {
            ISharedPreferences OptionStat = Android.App.Application.Context.GetSharedPreferences("Options", FileCreationMode.Private);
            boolMusicOn = OptionStat.GetBoolean("MusicOn", true);
            boolSoundOn = OptionStat.GetBoolean("SoundOn", true);
            boolVibrationOn = OptionStat.GetBoolean("VibrateOn", true);
            boolRemoveAds = OptionStat.GetBoolean("RemoveAds", false);

            ISharedPreferences ratingStatus = Android.App.Application.Context.GetSharedPreferences("RatingStatus", FileCreationMode.Private);
            boolRatedProduct = ratingStatus.GetBoolean("ProductRated", false);
            // The declined-prompt flags matter only while no rating has been given, so they are
            // read only in that case.
            if (boolRatedProduct == false) { boolAsked11 = ratingStatus.GetBoolean("Asked11", false); boolAsked20 = ratingStatus.GetBoolean("Asked20", false); boolAsked30 = ratingStatus.GetBoolean("Asked30", false);  }

            ISharedPreferences ScoreStats = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            intPoints = ScoreStats.GetInt("TotalPoints", 0);
            // The "n0" format adds group separators with no decimals. For example, 12345 shows as
            // "12,345" in an English culture.
            tboxPoints.Text = "Intuition Points: " + string.Format("{0:n0}", intPoints);
            intSpentPoints = ScoreStats.GetInt("SpentPoints", 0);
            intTotalGames = ScoreStats.GetInt("TotalGames", 0);
            statsCognizance[0] = ScoreStats.GetInt("TopScoreCognizance", 0);
            statsCognizance[1] = ScoreStats.GetInt("TotalPointsCognizance", 0);
            statsSentience[0] = ScoreStats.GetInt("TopScoreSentience", 0);
            statsSentience[1] = ScoreStats.GetInt("TotalPointsSentience", 0);
            statsScence[0] = ScoreStats.GetInt("TopScoreScence", 0);
            statsScence[1] = ScoreStats.GetInt("TotalPointsScence", 0);
            statsRemote[0] = ScoreStats.GetInt("TopScoreRemote", 0);
            statsRemote[1] = ScoreStats.GetInt("TotalPointsRemote", 0);
            statsVoyance[0] = ScoreStats.GetInt("TopScoreVoyance", 0);
            statsVoyance[1] = ScoreStats.GetInt("TotalPointsVoyance", 0);
            statsManifest[0] = ScoreStats.GetInt("TopScoreManifest", 0);
            statsManifest[1] = ScoreStats.GetInt("TotalPointsManifest", 0);

            ISharedPreferences IDPref = Android.App.Application.Context.GetSharedPreferences("ID", FileCreationMode.Private);
            strName = IDPref.GetString("name", "");
            strUsername = IDPref.GetString("uniqueID", "");

            ISharedPreferences DaySts = Android.App.Application.Context.GetSharedPreferences("DayStats", FileCreationMode.Private);
            int intDaysInARow = DaySts.GetInt("DaysInRow", 0);

            // Reset each load so a lost streak drops back to 1.
            dblMultiplier = 1;
            if (intDaysInARow > 0)
            {
                // Adds a tenth per streak day, capped at 2. For example, 3 days give 1.3 and 12
                // days give 2.2, which is capped to 2.
                dblMultiplier = Math.Round(1 + (0.1 * intDaysInARow), 1);
                if (dblMultiplier > 2) { dblMultiplier = 2; }
            }

            ISharedPreferences CharmStats = Android.App.Application.Context.GetSharedPreferences("CharmStats", FileCreationMode.Private);
            // A fresh install starts with one of each charm.
            intCharms[0] = CharmStats.GetInt("TimeTurner", 1);
            intCharms[1] = CharmStats.GetInt("5050", 1);
            intCharms[2] = CharmStats.GetInt("Double", 1);

            bool blnName = OptionStat.GetBoolean("AskedNameInitial", false);
            // Shows the name prompt on the first launch only. FadeInNameBox itself sets
            // "AskedNameInitial".
            if (blnName == false) { FadeInNameBox(); }

            // Last: the store answers later, and requestRating() runs as soon as this awaits.
            if (boolRemoveAds == true) { RemoveAds(); System.Console.WriteLine("Ad free - promo"); }
            else
            {
                RiceRace.Billing b = new RiceRace.Billing();
                boolRemoveAds = await b.PurchaseCheckAdFreePurchased();
                if (boolRemoveAds == true) { RemoveAds(); System.Console.WriteLine("Ad free - IAP"); }
            }
        }

        /// <summary>
        /// Asks for a store rating when the game count reaches a threshold not yet declined: 11 or
        /// more, exactly 20 or exactly 30. For example, 20 games with Asked11 true and Asked20
        /// false shows the prompt. "Sure" opens the store and marks the app as rated, and "Not now"
        /// records the thresholds reached.
        /// </summary>
        private void requestRating()
        {
            try
            {
                if (boolRatedProduct == false)
                {
                    if ((intTotalGames >= 11 && boolAsked11 == false) || (intTotalGames == 20 && boolAsked20 == false) || (intTotalGames == 30 && boolAsked30 == false))
                    {
                        Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
                        builder.SetTitle("   ❤\uFE0F Share the Love ❤\uFE0F");
                        builder.SetMessage("Our apps support some great causes and are always 100% free." + System.Environment.NewLine + System.Environment.NewLine + "All we ask is that you take 5 seconds to leave 5 stars. Do you mind?");
                        builder.SetPositiveButton("Sure", (senderAlert, args) => {
                            try
                            {
                                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.examplestudio.psychicminigames"));
                                intent.AddFlags(ActivityFlags.NewTask);
                                Android.App.Application.Context.StartActivity(intent);
                            }
                            catch (Android.Content.ActivityNotFoundException)
                            {
                                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=com.examplestudio.psychicminigames"));
                                intent.AddFlags(ActivityFlags.NewTask);
                                Android.App.Application.Context.StartActivity(intent);
                            }

                            // The thank-you dialog and saveRatedProduct run whichever store link
                            // opened, and the prompt never returns after that.
                            Android.App.AlertDialog.Builder builder2 = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
                            builder2.SetTitle("   THANK YOU");
                            builder2.SetMessage("Your support means everything! ❤\uFE0F");
                            builder2.SetNegativeButton("Close", (senderAlert2, args2) => { });
                            Android.App.Dialog dialog = builder2.Create();
                            dialog.Show();
                            saveRatedProduct();
                        });

                        builder.SetNegativeButton("Not now", (senderAlert, args) => { saveRatingAsked(intTotalGames); });
                        Android.App.Dialog dialog = builder.Create();
                        dialog.Show();
                    }
                }
            }
            catch (Exception e)
            {
                // A failure here opens the report dialog with error code 2.
                exceptionCatcher(e, 2);
            }
        }

        /// <summary>
        /// Marks the app as rated in memory and in "RatingStatus".
        /// </summary>
        public void saveRatedProduct()
        {
            boolRatedProduct = true;
            ISharedPreferences ratingStatus = Android.App.Application.Context.GetSharedPreferences("RatingStatus", FileCreationMode.Private);
            var prefsEditor = ratingStatus.Edit();
            prefsEditor.PutBoolean("ProductRated", true);
            prefsEditor.Commit();
        }

        /// <summary>
        /// Marks every threshold the current intTotalGames has reached. For example, 25 games set
        /// Asked11 and Asked20. The fields in memory are left unchanged, and LoadData picks the new
        /// values up on the next launch.
        /// </summary>
        public void saveRatingAsked(int i)
        {
            ISharedPreferences ratingStatus = Android.App.Application.Context.GetSharedPreferences("RatingStatus", FileCreationMode.Private);
            var prefsEditor = ratingStatus.Edit();
            if (intTotalGames >= 11)
            {
                prefsEditor.PutBoolean("Asked11", true);
            }
            if (intTotalGames >= 20)
            {
                prefsEditor.PutBoolean("Asked20", true);
            }
            if (intTotalGames >= 30)
            {
                prefsEditor.PutBoolean("Asked30", true);
            }
            prefsEditor.Commit();
        }

        /// <summary>
        /// After confirmation, removes only the six top-score keys. Totals, points, charms and
        /// challenges stay. LoadData then rereads everything so the cleared scores show as "-".
        /// </summary>
        void ResetScores()
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            builder.SetTitle("Reset Scores");
            builder.SetMessage("Are you sure you want to reset your game scores?");
            builder.SetPositiveButton("Reset", (senderAlert, args) => {
                ISharedPreferences ScoreStats = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
                var prefsEditor = ScoreStats.Edit();
                prefsEditor.Remove("TopScoreCognizance");
                prefsEditor.Remove("TopScoreSentience");
                prefsEditor.Remove("TopScoreScence");
                prefsEditor.Remove("TopScoreRemote");
                prefsEditor.Remove("TopScoreVoyance");
                prefsEditor.Remove("TopScoreManifest");
                prefsEditor.Commit();
                LoadData();
                Toast.MakeText(this, "Scores Reset", ToastLength.Long).Show();
            });

            builder.SetNegativeButton("Cancel", (senderAlert, args) => { });
            Android.App.Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Keeps the daily streak. A next-day game adds one, a same-day game leaves it unchanged,
        /// and a gap of two or more days resets it to 1. The result is passed to Check7Days. Any
        /// failure, including a date that will not parse, is ignored and nothing is saved.
        /// </summary>
        public static void SaveDateOfLastGame(DateTime d)
        {
            try
            {
                ISharedPreferences DaySts = Android.App.Application.Context.GetSharedPreferences("DayStats", FileCreationMode.Private);
                int intDaysInARow = DaySts.GetInt("DaysInRow", 1);
                string strLastGame = DaySts.GetString("LastGame", "");
                // The saved date is always 10 characters in the format written below, so a shorter
                // value means no game was recorded.
                if (strLastGame.Length < 6) { intDaysInARow = 1; } // No date/stat saved. Set to day 1.
                else
                {
                    // The saved date parses to midnight, and d keeps its time of day. For example,
                    // 10:00 the next day is 1 day 10 hours, and Days gives 1. 10:00 two days later
                    // gives 2, and any time later the same day gives 0.
                    int intDaysApart = (d - Convert.ToDateTime(strLastGame, System.Globalization.CultureInfo.InvariantCulture)).Days; // Calculate # date difference between dates.
                    if (intDaysApart == 1) { intDaysInARow++; } // One day in a row. Increment day value.
                    else if (intDaysApart > 1) { intDaysInARow = 1; } // A day missed. Back to day 1.
                }

                var prefsEditor = DaySts.Edit();
                prefsEditor.PutInt("DaysInRow", intDaysInARow);
                // Written in invariant culture so that the invariant parse above can read it back
                // on any device locale.
                prefsEditor.PutString("LastGame", d.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                prefsEditor.Commit();

                Check7Days(intDaysInARow);
            }
            catch { }
        }

        private void UpdateBonuses()
        {

        }

        /// <summary>
        /// Counts one game and saves "TotalGames" at once.
        /// </summary>
        public static void UpdateTotalGames()
        {
            intTotalGames++;
            ISharedPreferences ScoreStats = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            var prefsEditor = ScoreStats.Edit();
            prefsEditor.PutInt("TotalGames", intTotalGames);
            prefsEditor.Commit();
        }

        /// <summary>
        /// Credits points and refreshes the label only while boolOnline is true. Offline, the call
        /// changes nothing, including the saved total. A negative argument would lower the balance.
        /// </summary>
        public static void UpdatePoints(int newScore)
        {
            if (boolOnline == true)
            {
                intPoints += newScore;
                ISharedPreferences ScoreStats = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
                var prefsEditor = ScoreStats.Edit();
                prefsEditor.PutInt("TotalPoints", intPoints);
                prefsEditor.Commit();
                tboxPoints.Text = "Intuition Points: " + string.Format("{0:n0}", intPoints);
            }
        }

        /// <summary>
        /// Deducts points and adds them to the spent total, without checking the balance. Every
        /// caller in this class compares intPoints with the cost before calling.
        /// </summary>
        public void SpendPoints(int points)
        {
            ISharedPreferences ScoreStats = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            var prefsEditor = ScoreStats.Edit();
            intSpentPoints += points;
            prefsEditor.PutInt("SpentPoints", intSpentPoints);
            intPoints -= points;
            prefsEditor.PutInt("TotalPoints", intPoints);
            prefsEditor.Commit();
            tboxPoints.Text = "Intuition Points: " + string.Format("{0:n0}", intPoints);
        }

        /// <summary>
        /// Returns false when there is no active network, which shows up as a null
        /// ActiveNetworkInfo, or when the network is not connected.
        /// </summary>
        public static bool isInternetOn()
        {
            ConnectivityManager mConnectivityManager = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
            NetworkInfo netInfo = mConnectivityManager.ActiveNetworkInfo;
            return netInfo != null && netInfo.IsConnected;
        }

        /// <summary>
        /// Warns that points will not be earned offline, which matches UpdatePoints crediting only
        /// while online.
        /// </summary>
        void OfflineWarning()
        {
            if (boolOnline == false)
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
                builder.SetTitle("Device Offline");
                builder.SetMessage("You don't seem to be connected to the internet. You can still play but you will not earn IP while offline.");
                builder.SetPositiveButton("OK", (senderAlert, args) => { });
                Android.App.Dialog dialog = builder.Create();
                dialog.Show();
            }
        }

        /// <summary>
        /// Looks up the leaderboard labels again each time. Online, it shows the progress bar and a
        /// loading message, then awaits RetrieveLeaderboardAsync. Offline, it shows only a message.
        /// </summary>
        async void FetchLeaderboard()
        {
            tboxLeaderboard1 = FindViewById<TextView>(Resource.Id.tboxLeaderboard1);
            tboxLeaderboard2 = FindViewById<TextView>(Resource.Id.tboxLeaderboard2);

            if (boolOnline == true)
            {
                pb.Visibility = ViewStates.Visible;
                tboxLeaderboard1.TextAlignment = Android.Views.TextAlignment.ViewEnd;
                tboxLeaderboard1.Text = "Loading, please wait...";
                RaldaTro.FetchLeaderboard fetch = new RaldaTro.FetchLeaderboard();
                await fetch.RetrieveLeaderboardAsync();
            }
            else
            {
                tboxLeaderboard1.Text = "Internet offline";
            }          
        }

        /// <summary>
        /// Submits a score when no lower bound is set (0) or when the score beats the bound. For
        /// example, a bound of 40 lets 55 through and drops 30. The cleanup call runs either way,
        /// and failures are ignored.
        /// </summary>
        public void LeaderboardDeposit(int score)
        {
            if (boolOnline == true)
            {
                RaldaTro.FetchLeaderboard fetch = new RaldaTro.FetchLeaderboard();
                try
                {
                    if (intLowestLBScore == 0 || (intLowestLBScore > 0 && score > intLowestLBScore))
                    {
                        // A blank name is saved as "Anonymous" first, so the deposit never carries
                        // an empty name.
                        if (strName.Length < 1) { SaveName("Anonymous"); }
                        fetch.DepositHighScore(score, strName, strUsername);
                    }
                    fetch.CleanUpLeaderboard(intLowestLBScore); 
                }
                catch { }
            }
        }
        //[Ad methods]_____________________________________________________________________________________
        private void CallInterstitial()
        {
            // Loads an interstitial for later. When it loads, the ad is kept and given fsCallback.
            // When it closes, PageExit starts the chosen game.
            string strAdUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

            if (testModeAds)
            {
                strAdUnitId = "ca-app-pub-3940256099942544/1033173712"; //TEST ID
            }

            AdRequest adRequest = new AdRequest.Builder().Build();
            Android.Gms.Ads.Hack.InterstitialAd.Load(this, strAdUnitId, adRequest, interstitialListener);

            interstitialListener.AdLoaded += () =>
            {
                _adInterstitial = interstitialListener.adInterstitial;
                _adInterstitial.FullScreenContentCallback = fsCallback;
            };

            fsCallback.AdClosed += () =>
            {
                PageExit();
            };
        }

        /// <summary>
        /// Every path ends in PageExit. It goes directly when ads are removed, no ad is loaded or
        /// Show throws, and otherwise after the interstitial closes through fsCallback.
        /// </summary>
        public void ShowInterstitial()
        {
            if (boolRemoveAds == true) { PageExit(); }
            else
            {
                try
                {
                    if (_adInterstitial != null) { _adInterstitial.Show(this); }
                    else { PageExit(); }
                }
                catch { PageExit(); }
            }
        }
        
        /// <summary>
        /// Builds an anchored adaptive banner sized to the current screen width in dp and adds it
        /// to the BannerLayout view. Any failure leaves the screen without a banner. Closing the
        /// banner clears _adView.
        /// </summary>
        public void CallBanner()
        {
            if (!boolRemoveAds)
            {
                try
                {
                    MainPage.Ads.BannerListenerCustom bannerListener = new MainPage.Ads.BannerListenerCustom();
                    bannerListener.AdClosed += () =>
                    {
                        _adView = null;
                    };

                    var dpWidth = Resources.Configuration.ScreenWidthDp;

                    if (!testModeAds)
                    {
                        _adView = MainPage.Ads.AdWrapper.ConstructStandardBanner(this,
                            AdSize.GetCurrentOrientationAnchoredAdaptiveBannerAdSize(this, dpWidth), "YOUR_ADMOB_BANNER_UNIT_ID");
                    }
                    else
                    {
                        _adView = MainPage.Ads.AdWrapper.ConstructStandardBanner(this,
                            AdSize.GetCurrentOrientationAnchoredAdaptiveBannerAdSize(this, dpWidth), "ca-app-pub-3940256099942544/6300978111");
                    }

                    bannerListener.AdLoaded += () =>
                    {

                    };

                    _adView.AdListener = bannerListener;
                    var _builtRequest = MainPage.Ads.AdWrapper.CustomBuild(_adView);

                    AdView view = FindViewById<AdView>(Resource.Id.BannerLayout);
                    view.AddView(_builtRequest);
                }
                catch { }
            }
        }

        /// <summary>
        /// Starts the activity for the selected game and finishes this one. Indices 0 to 5 match
        /// the order used in updateGameChoice. Any other value restarts MainActivity. A launch
        /// failure opens the report dialog with code 4.
        /// </summary>
        private void PageExit()
        {
            boolRestarted = false;
            Type t = typeof(MainActivity);
            if (intGameSelection == 0) { t = typeof(ActivityVoyance); };
            if (intGameSelection == 1) { t = typeof(ActivitySentience); };
            if (intGameSelection == 2) { t = typeof(ActivitySence); };
            if (intGameSelection == 3) { t = typeof(ActivityCognizance); };
            if (intGameSelection == 4) { t = typeof(ActivityRemote); };
            if (intGameSelection == 5) { t = typeof(ActivityManifestation); };

            try
            {
                Intent MainIntent = new Intent(this, t);
                MainIntent.SetFlags(ActivityFlags.NewTask);
                StartActivity(MainIntent);
                this.Finish();
            }
            catch (Exception e)
            {
                exceptionCatcher(e, 4);
            }
        }
        
        /// <summary>
        /// Loads a rewarded ad, showing "Loading" on the watch button until AdLoaded stores the ad
        /// and relabels the button "+50 Points". Load errors are swallowed, which leaves the label
        /// at "Loading".
        /// </summary>
        private void CallRewarded()
        {
            Button btnRewVid = FindViewById<Button>(Resource.Id.btnWatchAd);
            btnRewVid.Text = "Loading";

            try
            {
                string strAdUnitId = "YOUR_ADMOB_REWARDED_UNIT_ID";
                if (testModeAds) { strAdUnitId = "ca-app-pub-3940256099942544/5224354917"; }
                AdRequest adRequest = new AdRequest.Builder().Build();

                rewardedVidListener = new MainPage.Ads.RewardedVidListenerCustom();
                Android.Gms.Ads.Hack.RewardedAd.Load(this, strAdUnitId, adRequest, rewardedVidListener);

                rewardedVidListener.AdLoaded += () =>
                {
                    _rewardedAd = rewardedVidListener.adRewarded;
                    Button btnRewVidLoaded = FindViewById<Button>(Resource.Id.btnWatchAd);
                    btnRewVidLoaded.Text = "+50 Points";
                };
            }
            catch { }
        }

        /// <summary>
        /// Shows the loaded rewarded ad with a reward listener and a close callback. If none is
        /// loaded, it starts a load instead. Closing clears the ad and loads another, and earning
        /// the reward calls OnRewarded.
        /// </summary>
        private void ShowRewarded()
        {
            try
            {
                if (_rewardedAd != null)
                {
                    MainPage.Ads.RewardedVideoRewardListener r = new MainPage.Ads.RewardedVideoRewardListener();
                    r.OnRewarded += () =>  { OnRewarded(); };

                    Android_PsychicMiniGames.Ads.FSCallback fc = new Android_PsychicMiniGames.Ads.FSCallback();
                    _rewardedAd.FullScreenContentCallback = fc;
                    fc.AdClosed += () => { _rewardedAd = null; CallRewarded(); Toast.MakeText(this, "Ad Closed", ToastLength.Long).Show(); };

                    _rewardedAd.Show(this, r);
                }
                else { CallRewarded(); }
            }
            catch { }
        }

        /// <summary>
        /// Grants the rewarded-ad payout of 50 points, credited only while online, then clears the
        /// used ad and loads the next one.
        /// </summary>
        public void OnRewarded()
        {
            Toast.MakeText(this, "+50 IP rewarded!", ToastLength.Long).Show();
            UpdatePoints(50);
            _rewardedAd = null; // Clean up
            CallRewarded();
        }

        //Generic Error Handling
        private void exceptionCatcher(Exception e, int intErrorMethod)
        {
            // Last-resort error dialog. "Report" opens a prefilled email and exits, and "Close"
            // exits at once. The code identifies the caller: 1 is OnCreate, 2 is requestRating and
            // 4 is PageExit.
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            builder.SetTitle("              Uh oh...");
            builder.SetMessage("Unfortunately a problem occurred and the app needs to close." + System.Environment.NewLine + System.Environment.NewLine + "Please help us prevent future problems by reporting this error!");
            builder.SetPositiveButton("Report", (senderAlert, args) => { sendErrorMessage(e, intErrorMethod); });
            builder.SetNegativeButton("Close", (senderAlert, args) => { System.Environment.Exit(0); });
            Android.App.Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Sends the exception text, version and caller code to the email app as message/rfc822,
        /// then ends the process right after handing off. For example, code 2 puts "(1.2in V."
        /// before the version.
        /// </summary>
        private void sendErrorMessage(Exception e, int intErrorMethod)
        {
            var intent = new Intent(Android.Content.Intent.ActionSend);
            intent.PutExtra(Android.Content.Intent.ExtraEmail, new[] { "support@studio.example" });
            intent.PutExtra(Android.Content.Intent.ExtraSubject, "PMG Error Report");
            string strMessage = "Error report for 'Psychic Mini Games' on Android. v " + strCurrentVersion + System.Environment.NewLine + System.Environment.NewLine;
            strMessage = strMessage + "Thank you for helping us improve. Please take a moment to tell us what you were doing in the app when the problem occurred." + System.Environment.NewLine + System.Environment.NewLine;
            strMessage = strMessage + "When the problem occurred I was: " + System.Environment.NewLine + System.Environment.NewLine;
            strMessage = strMessage + "The error generated was: " + e.ToString() + ": (1." + intErrorMethod.ToString() + "in V." + strCurrentVersion;
            intent.PutExtra(Android.Content.Intent.ExtraText, strMessage);
            intent.SetType("message/rfc822");
            StartActivity(intent);
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Passes permission results to Xamarin.Essentials first, then to the default handling.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Offers two contact routes: a Facebook Messenger link and a prefilled feedback email.
        /// </summary>
        void SendFeedback()
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            builder.SetTitle("Contact Us");
            builder.SetMessage("Please get in touch using one of the methods below. We respond to most messages within 24 hours - when using email please check your spam/junk folder.");
            builder.SetPositiveButton("Message us via Facebook", (senderAlert, args) => {
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://m.me/ExampleStudioApps"));
                intent.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(intent);
            });

            builder.SetNegativeButton("Contact us via Email", (senderAlert2, args2) => {

                var intent = new Intent(Android.Content.Intent.ActionSend);
                intent.PutExtra(Android.Content.Intent.ExtraEmail, new[] { "support@studio.example" });
                intent.PutExtra(Android.Content.Intent.ExtraSubject, "PMG Feedback");
                intent.PutExtra(Android.Content.Intent.ExtraText, "Feedback for 'Psychic Mini Games' on Android: ");
                intent.SetType("message/rfc822");
                StartActivity(intent);
            });

            builder.SetNeutralButton("Cancel", (senderAlert3, args3) => { });
            Android.App.Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Runs once from OnCreate to set the starting panel visibility, look up shared views,
        /// attach every click handler and apply the custom fonts. Each variable is paired with its
        /// layout id exactly as OnBackPressed pairs them, so a change to one pairing must be
        /// matched in the other.
        /// </summary>
        private void Delegations()
        {
            var mainLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftInfo);
            var leaderboardLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftCharity);
            var charmsLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftBonus);
            var bonusLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftIntro);
            var settingsLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftStats);
            var bonusMenuLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftVerified);
            var gameSelectionLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftPurchase);
            var challengesLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftChallenges);
            mainLayout.Visibility = ViewStates.Visible;
            // Only the main panel starts visible, which OnBackPressed reads as being on the main
            // menu.
            settingsLayout.Visibility = charmsLayout.Visibility = bonusLayout.Visibility = gameSelectionLayout.Visibility = bonusMenuLayout.Visibility = ViewStates.Gone;

            var btnLogo = FindViewById<ImageView>(Resource.Id.imageBackButton);
            btnLogo.Visibility = ViewStates.Gone;

            var tboxLogoText = FindViewById<TextView>(Resource.Id.tboxLogoText);
            tboxLogoText.Text = "Psychic" + System.Environment.NewLine + "Mini Games";

            //Progress Bar
            pb = FindViewById<ProgressBar>(Resource.Id.loadProgressBar);

            //Intuition points
            tboxPoints = FindViewById<TextView>(Resource.Id.tboxPoints);
            // Shows the unformatted value, which is still 0 at this point. LoadData then replaces
            // it with the saved, formatted balance.
            tboxPoints.Text = "Intuition Points: " + intPoints.ToString();
            tboxPoints.Visibility = ViewStates.Visible;

            //Buttons, textboxes assigned
            var btnGameNext = FindViewById<ImageView>(Resource.Id.imageNextGame);
            // The arrows limit the selection to 0 to 5 and dim to 0.5 at either end.
            var btnGamePrevious = FindViewById<ImageView>(Resource.Id.imagePreviousGame);
            var btnPlayGame = FindViewById<ImageView>(Resource.Id.imageBonus);
            btnGameNext.Click += (object b, EventArgs d) =>
            {
                if (intGameSelection < 5) { intGameSelection++; updateGameChoice(false); }
                if (intGameSelection == 5) { btnGameNext.Alpha = 0.5f; } else { btnGameNext.Alpha = btnGamePrevious.Alpha = 0.9f; }
            };

            btnGamePrevious.Click += (object b, EventArgs d) =>
            {
                if (intGameSelection > 0) { intGameSelection--; updateGameChoice(true); }
                if (intGameSelection == 0) { btnGamePrevious.Alpha = 0.5f; } else { btnGamePrevious.Alpha = btnGameNext.Alpha = 0.9f; }
            };

            // Starting a game closes the selection panel and shows an interstitial, and that path
            // always ends in PageExit.
            btnPlayGame.Click += (object b, EventArgs d) =>
            {
                LayoutFadeOutLeft(Resource.Id.layoutLeftPurchase);
                ShowInterstitial();
            };

            var imageLogoMenu = FindViewById<ImageView>(Resource.Id.imageBackButton);
            imageLogoMenu.Click += (object b, EventArgs d) =>
            {
                OnBackPressed();
            };

            // The button with id imageStartTheGame opens the leaderboard panel and starts a fetch.
            var btnLeaderboard = FindViewById<Button>(Resource.Id.imageStartTheGame);
            btnLeaderboard.Click += (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled)
                {
                    CentralLayoutOutAnim();
                    LayoutFadeInLeft(Resource.Id.layoutLeftCharity);
                    FetchLeaderboard();
                }
            };

            var toggleSound = FindViewById<ToggleButton>(Resource.Id.toggleSoundOnOff);
            toggleSound.Checked = boolSoundOn;
            var toggleMusic = FindViewById<ToggleButton>(Resource.Id.toggleMusicOnOff);
            toggleMusic.Checked = boolMusicOn;
            var toggleVibration = FindViewById<ToggleButton>(Resource.Id.toggleVibrationOnOff);
            toggleVibration.Checked = boolVibrationOn;

            // The button with id imageLeaderboard opens game selection at the first game. The
            // previous arrow is dimmed because index 0 is the lower end.
            var btnPlay = FindViewById<Button>(Resource.Id.imageLeaderboard);
            btnPlay.Click += (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled)
                {
                    intGameSelection = 0;
                    updateGameChoice(false);
                    CentralLayoutOutAnim();
                    LBInitial();
                    btnGamePrevious.Alpha = 0.5f;
                    LayoutFadeInLeft(Resource.Id.layoutLeftPurchase);
                    OfflineWarning();
                }
            };

            var btnSettings = FindViewById<Button>(Resource.Id.imageSettings);
            // Opens settings. Without ad removal, it shows the store price for the upgrade, or
            // "$3.99" if the lookup fails. The toggles are re-synced with the flags each time it
            // opens.
            btnSettings.Click += async (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled)
                {
                    CentralLayoutOutAnim();
                    LayoutFadeInLeft(Resource.Id.layoutLeftStats);

                    if (!boolRemoveAds)
                    {
                        Button btnUpgrade = FindViewById<Button>(Resource.Id.UpgradeAdFree);
                        try
                        {
                            RiceRace.Billing rrb = new RiceRace.Billing();
                            btnUpgrade.Text = await rrb.PurchaseGetPrice("pmg_remove_ads");
                        }
                        catch { btnUpgrade.Text = "$3.99"; }
                    }
                    else
                    {
                        Button UpgButt = FindViewById<Button>(Resource.Id.UpgradeAdFree);
                        UpgButt.Text = "Donate";
                        TextView UpgText = FindViewById<TextView>(Resource.Id.tboxUpgradeAdFreeText);
                        UpgText.Text = "Donate via our wesite to support our apps!";
                    }

                    toggleMusic.Checked = boolMusicOn;
                    toggleSound.Checked = boolSoundOn;
                    toggleVibration.Checked = boolVibrationOn;
                }
            };

            var btnBonusMenu = FindViewById<Button>(Resource.Id.imageBonusMenu);
            // Opens the bonus menu with the balance, then reads a remote status file. A first line
            // of "0", "1" or "2" sets intStoreState, any other first line leaves it unchanged, and
            // any failure sets it to 0.
            btnBonusMenu.Click += async (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled)
                {
                    CentralLayoutOutAnim();
                    var txt = FindViewById<TextView>(Resource.Id.tboxRedeemPoint);
                    txt.Text = "You have " + string.Format("{0:n0}", intPoints) + " Intuition Points.";
                    LayoutFadeInLeft(Resource.Id.layoutLeftVerified);

                    //Get local store status
                    try
                    {
                        string[] stringSeparators = new string[] { System.Environment.NewLine };
                        using WebClient client = new WebClient();
                        string stringLocation = "http://status.studio.example/android_pmg_status.txt";
                        string s = await client.DownloadStringTaskAsync(stringLocation);
                        string[] strArr = s.Split(stringSeparators, StringSplitOptions.None);

                        if (strArr[0] == "0") { intStoreState = 0; }
                        if (strArr[0] == "1") { intStoreState = 1; }
                        if (strArr[0] == "2") { intStoreState = 2; }
                    }
                    catch { intStoreState = 0; }
                }
            };

            // Flips the flag instead of reading the toggle's Checked value. Opening settings
            // re-syncs the toggles to the flags.
            toggleSound.Click += (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled)
                {
                    boolSoundOn = !boolSoundOn;
                    saveOptions();
                }
            };

            toggleMusic.Click += (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled)
                {
                    boolMusicOn = !boolMusicOn;
                    // Music reacts immediately, and saveOptions keeps the choice for OnResume and
                    // the next launch.
                    if (boolMusicOn) { mediaBackgroundMusic.Start(); }
                    else { mediaBackgroundMusic.Pause(); }
                    saveOptions();
                }
            };

            toggleVibration.Click += (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled)
                {
                    boolVibrationOn = !boolVibrationOn;
                    saveOptions();
                    // Vibrate checks the new flag, so this gives feedback only when vibration has
                    // just been switched on.
                    Vibrate(100);
                }
            };

            var btnNameChange = FindViewById<Button>(Resource.Id.btnReturnInfoNameChange);
            // Shows the note that the leaderboard picks up the new name after the next game, then
            // opens the name box.
            btnNameChange.Click += (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled)
                {
                    var tboxNameChange = FindViewById<TextView>(Resource.Id.tboxNameChangeInfo);
                    tboxNameChange.Text = "Name changes will be applied to the leaderboard after your next game.";
                    AskName();
                }
            };

            var btnChallenges = FindViewById<Button>(Resource.Id.imageBonusLayout);
            // Reloads challenges before showing the panel, so the checkboxes and any pending
            // unlock box are current.
            btnChallenges.Click += (object b, EventArgs d) =>
            {
                LoadChallenges();
                LayoutFadeOutLeft(Resource.Id.layoutLeftVerified);
                LayoutFadeInLeft(Resource.Id.layoutLeftChallenges);
            };

            // Each point pack needs a connection. Offline, the handler shows an error and no
            // purchase starts.
            var btnPurchase10k = FindViewById<Button>(Resource.Id.btnPurchase10kPoints);
            btnPurchase10k.Click += (object b, EventArgs d) =>
            {
                if (boolOnline == true) { PurchaseBonusPoints10k(); }
                else { BonusPopupResult("Internet connection is required!", false); }
            };

            var btnPurchase50k = FindViewById<Button>(Resource.Id.btnPurchase50kPoints);
            btnPurchase50k.Click += (object b, EventArgs d) =>
            {
                if (boolOnline == true) { PurchaseBonusPoints50k(); }
                else { BonusPopupResult("Internet connection is required!", false); }
            };

            var btnPurchase100k = FindViewById<Button>(Resource.Id.btnPurchase100kPoints);
            btnPurchase100k.Click += (object b, EventArgs d) =>
            {
                if (boolOnline == true) { PurchaseBonusPoints100k(); }
                else { BonusPopupResult("Internet connection is required!", false); }
            };

            var btnBonusPoints = FindViewById<Button>(Resource.Id.btnChallenges);
            // Opens the bonus points panel and fills each pack button with its store price. Each
            // lookup is tried on its own, with its own fallback text if it fails.
            btnBonusPoints.Click += async (object b, EventArgs d) =>
            {
                LoadBonuses();
                LayoutFadeOutLeft(Resource.Id.layoutLeftVerified);
                LayoutFadeInLeft(Resource.Id.layoutLeftIntro);

                RiceRace.Billing rrb = new RiceRace.Billing();
                try { btnPurchase10k.Text = await rrb.PurchaseGetPrice("pmg_bonus_10k"); }
                catch { btnPurchase10k.Text = "USD$2.99"; }
                try { btnPurchase50k.Text = await rrb.PurchaseGetPrice("pmg_bonus_50k"); }
                catch { btnPurchase50k.Text = "USD$5.99"; }
                try { btnPurchase100k.Text = await rrb.PurchaseGetPrice("pmg_bonus_100k"); }
                catch { btnPurchase100k.Text = "USD$9.99"; }
            };

            var btnSendFeedback = FindViewById<Button>(Resource.Id.SendFeedback);
            btnSendFeedback.Click += (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled) { SendFeedback(); }
            };
            var btnResetData = FindViewById<Button>(Resource.Id.ResetData);
            btnResetData.Click += (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled) { ResetScores(); }
            };
            var btnOtherApps = FindViewById<Button>(Resource.Id.OtherApps);
            btnOtherApps.Click += (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled)
                {
                    try
                    {
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.examplestudio.areyoupsychic"));
                        intent.AddFlags(ActivityFlags.NewTask);
                        Android.App.Application.Context.StartActivity(intent);
                    }
                    catch (Android.Content.ActivityNotFoundException)
                    {
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=com.examplestudio.areyoupsychic"));
                        intent.AddFlags(ActivityFlags.NewTask);
                        Android.App.Application.Context.StartActivity(intent);
                    }
                }
            };
            var btnOtherApps2 = FindViewById<Button>(Resource.Id.OtherApps2);
            btnOtherApps2.Click += (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled)
                {
                    try
                    {
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.examplestudio.ricerace"));
                        intent.AddFlags(ActivityFlags.NewTask);
                        Android.App.Application.Context.StartActivity(intent);
                    }
                    catch (Android.Content.ActivityNotFoundException)
                    {
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=com.examplestudio.ricerace"));
                        intent.AddFlags(ActivityFlags.NewTask);
                        Android.App.Application.Context.StartActivity(intent);
                    }
                }
            };
            var btnOtherApps3 = FindViewById<Button>(Resource.Id.OtherApps3);
            btnOtherApps3.Click += (object b, EventArgs d) =>
            {
                if (boolButtonsEnabled)
                {
                    try
                    {
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.examplestudio.psychicminigames"));
                        intent.AddFlags(ActivityFlags.NewTask);
                        Android.App.Application.Context.StartActivity(intent);
                    }
                    catch (Android.Content.ActivityNotFoundException)
                    {
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=com.examplestudio.psychicminigames"));
                        intent.AddFlags(ActivityFlags.NewTask);
                        Android.App.Application.Context.StartActivity(intent);
                    }
                }
            };

            // The same button upgrades before ad removal and opens the donate page after it,
            // following boolRemoveAds.
            var btnGoToAdFree = FindViewById<Button>(Resource.Id.UpgradeAdFree);
            btnGoToAdFree.Click += (object b, EventArgs d) =>
            {
                if (!boolRemoveAds) { UpgradeAdFree(); }
                else { VisitDonatePage(); }
            };

            var btnWatchAd = FindViewById<Button>(Resource.Id.btnWatchAd);
            btnWatchAd.Click += (object b, EventArgs d) =>
            {
                ShowRewarded();
            };

            var btnSocialMedia = FindViewById<Button>(Resource.Id.SocialBonus);
            btnSocialMedia.Click += (object b, EventArgs d) =>
            {
                if (boolOnline == true) { BonusSocial(); }
                else { BonusPopupResult("Internet connection is required!", false); }
            };

            var btnRiceRace = FindViewById<Button>(Resource.Id.RiceRaceBonus);
            btnRiceRace.Click += (object b, EventArgs d) =>
            {
                if (boolOnline == true) { BonusRR(); }
                else { BonusPopupResult("Internet connection is required!", false); }
            };

            // Points prices are 2000 for a Time-Turner, 5000 for Guidance and 10000 for Abundance.
            var btnCharmTT = FindViewById<Button>(Resource.Id.btnCharmTT);
            btnCharmTT.Click += (object b, EventArgs d) =>
            {
                RedeemCharm(2000, 0, "Time-Turner");
            };
            var btnBuyTimeTurnerCash = FindViewById<Button>(Resource.Id.btnBuyTimeTurnerCash);
            btnBuyTimeTurnerCash.Click += (object b, EventArgs d) =>
            {
                PurchaseTimeTurnersAsync();
            };

            var btnCharm5050 = FindViewById<Button>(Resource.Id.btnCharm5050);
            btnCharm5050.Click += (object b, EventArgs d) =>
            {
                RedeemCharm(5000, 1, "Guidance");
            };
            var btnBuy5050Cash = FindViewById<Button>(Resource.Id.btnBuy5050Cash);
            btnBuy5050Cash.Click += (object b, EventArgs d) =>
            {
                Purchase5050Async();
            };

            var btnCharmX2 = FindViewById<Button>(Resource.Id.btnCharmX2);
            btnCharmX2.Click += (object b, EventArgs d) =>
            {
                RedeemCharm(10000, 2, "Abundance");
            };
            var btnBuyDoubleCash = FindViewById<Button>(Resource.Id.btnBuyDoubleCash);
            btnBuyDoubleCash.Click += (object b, EventArgs d) =>
            {
                PurchaseDoublePointsAsync();
            };

            var btnBuyAllCharmsCash = FindViewById<Button>(Resource.Id.btnBuyAllCharmsCash);
            btnBuyAllCharmsCash.Click += (object b, EventArgs d) =>
            {
                PurchaseTopUpAllCharms();
            };
            var btnCharmAll = FindViewById<Button>(Resource.Id.btnCharmAll);
            btnCharmAll.Click += (object b, EventArgs d) =>
            {
                RedeemTopUpAllCharms();
            };

            // Cause ids 0 to 3 go to RedeemPoints, with point costs of 200000, 150000, 150000 and
            // 50000.
            var btnCharityFB = FindViewById<Button>(Resource.Id.btnCharityFB);
            btnCharityFB.Click += (object b, EventArgs d) =>
            {
                RedeemCharity(200000, 0, "Foodbank");
            };
            var btnCharityWF = FindViewById<Button>(Resource.Id.btnCharityWF);
            btnCharityWF.Click += (object b, EventArgs d) =>
            {
                RedeemCharity(150000, 1, "plant a tree");
            };
            var btnCharityCH = FindViewById<Button>(Resource.Id.btnCharityCH);
            btnCharityCH.Click += (object b, EventArgs d) =>
            {
                RedeemCharity(150000, 2, "offset 100kg/220lbs of carbon");
            };
            var btnCharityRF = FindViewById<Button>(Resource.Id.btnCharityRF);
            btnCharityRF.Click += (object b, EventArgs d) =>
            {
                RedeemCharity(50000, 3, "vaccinate a child");
            };

            var btnCharms = FindViewById<Button>(Resource.Id.btnCharms);
            // Opens the charms panel with the current counts and store prices. The single-charm
            // price is labelled "3 for" and "2 for" to match the 3 and 2 charms those purchase
            // methods add.
            btnCharms.Click += async (object b, EventArgs d) =>
            {
                LoadCharmNumbers();
                LayoutFadeOutLeft(Resource.Id.layoutLeftVerified);
                LayoutFadeInLeft(Resource.Id.layoutLeftBonus);

                RiceRace.Billing rrb = new RiceRace.Billing();
                string strPrice = await rrb.PurchaseGetPrice("pmg_single_charm");
                btnBuyTimeTurnerCash.Text = "3 for " + strPrice;
                btnBuy5050Cash.Text = "2 for " + strPrice;
                btnBuyDoubleCash.Text = strPrice;
                string strAllPrice = await rrb.PurchaseGetPrice("pmg_all_charms");
                btnBuyAllCharmsCash.Text = strAllPrice;
            };

            //Custom fonts
            Android.Graphics.Typeface rFont = Android.Graphics.Typeface.CreateFromAsset(Assets, "ARJULIAN.TTF");
            // Loads the three typefaces from the app assets. The calls below apply them to the
            // menu labels and buttons.
            Android.Graphics.Typeface rFontB = Android.Graphics.Typeface.CreateFromAsset(Assets, "Cubano-Regular.otf");
            Android.Graphics.Typeface rFontC = Android.Graphics.Typeface.CreateFromAsset(Assets, "ARCENA.TTF");

            SetFont(rFont, Resource.Id.tboxLogoText);
            SetButtonFont(rFontB, Resource.Id.imageSettings);
            SetButtonFont(rFontB, Resource.Id.imageStartTheGame);
            SetFont(rFontC, Resource.Id.tboxPoints);
            SetFont(rFontC, Resource.Id.tboxRedeemPoint);
            SetButtonFont(rFontB, Resource.Id.imageBonusMenu);
            SetButtonFont(rFontB, Resource.Id.imageLeaderboard);
            SetFont(rFontB, Resource.Id.tboxIIPHeader);
            SetFont(rFontB, Resource.Id.tboxIIPHeader2);
            SetFont(rFontB, Resource.Id.tboxGameName);
            SetFont(rFont, Resource.Id.tboxInfo);
            SetFont(rFontB, Resource.Id.tboxAboutText);
            SetFont(rFontB, Resource.Id.tboxStatHeader);
            SetFont(rFontB, Resource.Id.tboxStatHeader2);
            SetFont(rFontB, Resource.Id.tboxBonusText1);
            SetFont(rFontB, Resource.Id.tboxBonusText2);
            SetFont(rFontB, Resource.Id.tboxBonusText3);
            SetFont(rFontB, Resource.Id.tboxCHGlobalAdImpr);
            SetFont(rFontB, Resource.Id.tboxOptionsVersion);
            SetFont(rFontB, Resource.Id.tboxReturn);
            SetFont(rFontB, Resource.Id.tboxPopupOK);
            SetFont(rFontB, Resource.Id.tboxPopupName);
            SetFont(rFontB, Resource.Id.tboxLeaderboardTitle);
            SetFont(rFontB, Resource.Id.tboxLeaderboard1);
            SetFont(rFontB, Resource.Id.tboxLeaderboard2);
            SetFont(rFontB, Resource.Id.tboxPopCHHeader);
            SetFont(rFontB, Resource.Id.tboxPopCHPoints);
            SetFont(rFontB, Resource.Id.tboxPopCHChallenge);
            SetFont(rFontB, Resource.Id.tboxPopCHSubtitle);
            SetFont(rFontB, Resource.Id.tboxPopCHTitle);
            SetFont(rFontB, Resource.Id.tboxCurrentMultiplier);
            SetFont(rFontB, Resource.Id.tboxName);
        }

        /// <summary>
        /// Applies a typeface to the TextView with the given id.
        /// </summary>
        private void SetFont(Typeface tf, int i)
        {
            TextView tex = FindViewById<TextView>(i);
            tex.Typeface = tf;
        }

        /// <summary>
        /// Button version of SetFont.
        /// </summary>
        void SetButtonFont(Typeface tf, int i)
        {
            Button btn = FindViewById<Button>(i);
            btn.Typeface = tf;
        }

        /// <summary>
        /// Opens the donation page in an external viewer.
        /// </summary>
        void VisitDonatePage()
        {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://studio.example/product-category/donations/"));
            intent.AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(intent);
        }

        /// <summary>
        /// Back steps up one level. From the main menu it sends the user to the home screen and
        /// leaves this activity running. From a top-level panel it returns to the main menu. From
        /// the charms, bonus points or challenges panel it returns to the bonus menu. It does
        /// nothing while a popup box is open.
        /// </summary>
        public override void OnBackPressed()
        {
            if(boolButtonsEnabled)
            {
                var mainLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftInfo);
                var leaderboardLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftCharity);
                var charmsLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftBonus);
                var bonusLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftIntro);
                var settingsLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftStats);
                var bonusMenuLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftVerified);
                var gameSelectionLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftPurchase);
                var challengesLayout = FindViewById<LinearLayout>(Resource.Id.layoutLeftChallenges);

                if (mainLayout.Visibility == ViewStates.Visible)
                {
                    Intent startMain = new Intent(Intent.ActionMain);
                    startMain.AddCategory(Intent.CategoryHome);
                    this.StartActivity(startMain);
                    //Back exits app
                }

                if (bonusMenuLayout.Visibility == ViewStates.Visible) { LayoutFadeOutRight(Resource.Id.layoutLeftVerified); CentralLayoutInAnim(); }
                if (gameSelectionLayout.Visibility == ViewStates.Visible) { LayoutFadeOutRight(Resource.Id.layoutLeftPurchase); CentralLayoutInAnim(); }
                // Settings closes by hiding directly, with no slide-out animation.
                if (settingsLayout.Visibility == ViewStates.Visible) { settingsLayout.Visibility = ViewStates.Gone; CentralLayoutInAnim(); }
                if (bonusLayout.Visibility == ViewStates.Visible) { LayoutFadeOutRight(Resource.Id.layoutLeftIntro); LayoutFadeInRight(Resource.Id.layoutLeftVerified); }
                if (charmsLayout.Visibility == ViewStates.Visible) { LayoutFadeOutRight(Resource.Id.layoutLeftBonus); LayoutFadeInRight(Resource.Id.layoutLeftVerified); }
                if (challengesLayout.Visibility == ViewStates.Visible) { LayoutFadeOutRight(Resource.Id.layoutLeftChallenges); LayoutFadeInRight(Resource.Id.layoutLeftVerified); }
                if (leaderboardLayout.Visibility == ViewStates.Visible) { LayoutFadeOutRight(Resource.Id.layoutLeftCharity); CentralLayoutInAnim(); }
            }
        }

        /// <summary>
        /// Shows a string in a plain dialog.
        /// </summary>
        private void DebugPopup(string s)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            builder.SetTitle("Debug result:");
            builder.SetMessage(s);
            builder.SetNegativeButton("Close", (senderAlert, args) => { });
            Android.App.Dialog dialog = builder.Create();
            dialog.Show();
        }

        //Pop-up/Result
        private void ShowPopup(string title, string thingToDisplay)
        {
            // General result dialog with a title, message and Close button, used by purchases and
            // the maxed-out checks.
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            builder.SetTitle(title);
            builder.SetMessage(thingToDisplay);
            builder.SetNegativeButton("Close", (senderAlert, args) => { });
            Android.App.Dialog dialog = builder.Create();
            dialog.Show();
        }

        //Googleoids
        public void OnInitializationComplete(Android.Gms.Ads.Initialization.IInitializationStatus p0)
        {
            // Called once MobileAds has initialised. Rewarded ads load in both cases, so the watch
            // button keeps working after ad removal. The interstitial and the banner load only
            // when ads have not been removed.
            if (!boolRemoveAds)
            {
                CallInterstitial();
                CallBanner();
                CallRewarded();
            }
            else
            {
                CallRewarded();
            }
        }
    }
}
