/*
 * Runs one twelve-round guessing game in landscape. Each round, ShuffleDeck deals four orb images
 * and picks a hidden winner. CheckAnswer reveals the winner and scores a matching tap.
 * ButtonsOutAnimation then deals the next round or, after round 12, goes through ShowInterstitial
 * to ShowResult. The fields hold the round state that charms change between these steps: Guidance
 * narrows the choice to two orbs, Time-Turner winds the round counter back after a miss, and
 * Abundance doubles the final points. Music, sound, vibration, purchases and points go through
 * static members of MainActivity, and interstitial and rewarded ads are loaded on entry and shown
 * around the results.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Android_PsychicMiniGames.Ads;
using Android.Gms.Ads.Rewarded;
using Android.Media;
using Android.Views.Animations;
using System.Threading.Tasks;
using Android.Content;

namespace Android_PsychicMiniGames
{
    #region Activity_MAIN
    /// <summary>
    /// Landscape activity that keeps all game state in instance fields, so a Play Again restart
    /// begins with zeroed counters. intAnswer holds the 0-based index (0..3) of the winning orb for
    /// the current round.
    /// </summary>
    [Activity(Label = "ActivitySence", ScreenOrientation = ScreenOrientation.Landscape)]
    public class ActivitySence : Activity
    {
        //Variables
        int intAnswer;
        /// <summary>
        /// Drawable id of the winning orb. It is always read from intOrbResources[intAnswer], so
        /// the revealed image matches the answer index.
        /// </summary>
        int intWinningRes;
        /// <summary>
        /// Count of correct guesses in this game; every bonus in ShowResult is computed from it.
        /// </summary>
        int intScore;
        /// <summary>
        /// Round number, which is 1 after OnCreate's ShuffleDeck. ShuffleDeck adds one,
        /// TimeTurnerAsync subtracts one, and ButtonsOutAnimation ends the game once it reaches 12.
        /// </summary>
        int intRounds;
        /// <summary>
        /// 1-based orb numbers (1..4) of the two orbs a split leaves open. CheckAnswer subtracts 1
        /// from one of them to get an answer index.
        /// </summary>
        int intSplitCard1;
        int intSplitCard2;

        /// <summary>
        /// True only from the end of ButtonsInAnimation's later fade until the next accepted tap.
        /// CheckAnswer ignores taps while it is false, which covers orbs that are animating and the
        /// results screen.
        /// </summary>
        bool boolButtonsEnabled;
        /// <summary>
        /// Whether the last scored guess was correct. TimeTurnerAsync only rewinds after a miss, so
        /// it reads this.
        /// </summary>
        bool boolLastRoundWasHit;
        /// <summary>
        /// A Guidance split is active for the current round. CheckAnswer uses it to force the
        /// answer onto one of the two open orbs, then clears it when the reveal starts.
        /// </summary>
        bool bool5050;
        /// <summary>
        /// Set by an Abundance charm and never cleared within a game. ShowResult then applies 2x
        /// instead of MainActivity.dblMultiplier.
        /// </summary>
        bool boolDoubleUp;
        /// <summary>
        /// Records whether the previous round used a split, so a Time-Turner can apply a fresh
        /// split to the replayed round.
        /// </summary>
        bool boolLastRoundWasSplit;

        //Interstitial Ad
        InterstitialAd _adInterstitial;
        /// <summary>
        /// Load listener for the interstitial. Its AdLoaded event is where _adInterstitial gets the
        /// loaded ad.
        /// </summary>
        MainPage.Ads.AdlistenerCustom interstitialListener = new MainPage.Ads.AdlistenerCustom();

        //Reward Ad
        RewardedAd _rewardedAd;
        /// <summary>
        /// CallRewarded replaces this with a new instance on every load, so handlers attached for
        /// an earlier request stay with the old listener.
        /// </summary>
        MainPage.Ads.RewardedVidListenerCustom rewardedVidListener = new MainPage.Ads.RewardedVidListenerCustom();

        //Sound effects
        public static SoundPool _soundPool;
        /// <summary>
        /// Sample ids returned by _soundPool.Load; they stay 0 when sound was off at creation.
        /// _soundPool is static, so a new instance can release the pool left by a previous one
        /// before building its own.
        /// </summary>
        int FXHitLow;
        int FXHitMid;
        int FXHitHigh;
        int FXReward;
        int FXPowerup;

        /// <summary>
        /// The four drawables dealt this round, indexed like the orbs (0 = Orb1). CheckAnswer
        /// reuses this array to pick the image for a split answer.
        /// </summary>
        int[] intOrbResources;
        /// <summary>
        /// Points computed by the last ShowResult, multiplier included. OnRewarded credits this
        /// same amount again.
        /// </summary>
        int intFinalPoints;
        /// <summary>
        /// Set once a rewarded ad has paid out. After that, CallRewarded stops requesting more
        /// rewarded ads for this instance.
        /// </summary>
        bool boolRewardGiven;

        /// <summary>
        /// Setup order matters here. SetContentView must run before Delegations and the helpers
        /// after it, because they all look up views. ShuffleDeck runs before input is enabled, so
        /// the first round already has an answer when the fade-in ends.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            //Ensuring we require no title bar
            RequestWindowFeature(WindowFeatures.NoTitle);

            //Background music
            if (!MainActivity.boolRestarted)
            {
                // A new player is built only on a first entry. After Play Again,
                // MainActivity.boolRestarted is true and the existing player is reused.
                MainActivity.mediaBackgroundMusic = MediaPlayer.Create(this, Resource.Raw.LoungeAudio);
            }
            MainActivity.mediaBackgroundMusic.Looping = true;
            // Start is skipped on a restart; OnResume starts the reused player when music is on.
            if (MainActivity.boolMusicOn && !MainActivity.boolRestarted)
            {
                MainActivity.mediaBackgroundMusic.Start();
            }

            //Sound effects
            if (MainActivity.boolSoundOn)
            {
                // Any pool left by an earlier instance is released before the new one replaces it,
                // so one pool of up to 10 streams is live at a time.
                _soundPool?.Release();
                _soundPool = new SoundPool(10, Android.Media.Stream.Music, 0);
                // Each Load returns the id that PlaySound and PlayHit pass to Play; the final
                // argument is the load priority.
                FXHitLow = _soundPool.Load(this, Resource.Raw.fetched_bonus_low, 1);
                FXHitMid = _soundPool.Load(this, Resource.Raw.fetched_bonus_medium, 1);
                FXHitHigh = _soundPool.Load(this, Resource.Raw.fetched_bonus_high, 1);
                FXReward = _soundPool.Load(this, Resource.Raw.fetched_bonus_reward, 1);
                FXPowerup = _soundPool.Load(this, Resource.Raw.fetched_bonus_hint, 1);
                // Load only starts loading; the entry sound plays once its sample is ready.
                _soundPool.LoadComplete += (sender, e) => { if (e.SampleId == FXReward) PlaySound(FXReward, 1, 0); };
            }

            //Overriding animations for a smoother entry
            OverridePendingTransition(Resource.Animation.fade_in, Resource.Animation.fade_out);
            //Ensuring Keep screen on is annabled
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);

            //Instantiating XML UI
            SetContentView(Resource.Layout.activitySence);

            //Bunch of other methods needed on instantiation
            Delegations();
            // Ad loads only start here and finish later through listener events, so nothing in
            // this method waits for them.
            CallInterstitial();
            // First deal, which takes intRounds from 0 to 1 and picks the first answer.
            ShuffleDeck();
            SmokeAnimation();
            StarAnimation();
            GalaxySpinAnimation();
            SparkleAnimation(true);
            AnimationFirstEntry();
            // Hides the extra-points controls until a rewarded ad has loaded.
            CallRewarded();
        }

        //Click events
        private void Delegations()
        {
            // Wires every click handler and font once per activity instance. The handlers only
            // forward to the game methods, so the game rules live in those methods.
            ImageView btnTopBack = FindViewById<ImageView>(Resource.Id.btnTopBack);
            ImageView imgOrb1 = FindViewById<ImageView>(Resource.Id.Orb1);
            ImageView imgOrb2 = FindViewById<ImageView>(Resource.Id.Orb2);
            ImageView imgOrb3 = FindViewById<ImageView>(Resource.Id.Orb3);
            ImageView imgOrb4 = FindViewById<ImageView>(Resource.Id.Orb4);
            ImageView imgGalaxyRock = FindViewById<ImageView>(Resource.Id.galaxyRock);
            ImageView imgSparkle = FindViewById<ImageView>(Resource.Id.Sparkle);
            // The sparkle view starts hidden; SparkleAnimation shows it only for the length of one
            // animation pass.
            imgSparkle.Visibility = ViewStates.Gone;


            btnTopBack.Click += (object sender, EventArgs e) =>
            {
                // The on-screen back button uses the same forfeit prompt as the hardware back
                // button.
                OnBackPressed();
            };

            imgOrb1.Click += (object sender, EventArgs e) =>
            {
                // Orb handlers pass 0-based indexes, the same numbering as intAnswer and
                // intOrbResources.
                CheckAnswer(0);
            };

            imgOrb2.Click += (object sender, EventArgs e) =>
            {
                CheckAnswer(1);
            };

            imgOrb3.Click += (object sender, EventArgs e) =>
            {
                CheckAnswer(2);
            };

            imgOrb4.Click += (object sender, EventArgs e) =>
            {
                CheckAnswer(3);
            };

            // Tapping the central galaxy rock does nothing.
            imgGalaxyRock.Click += (object sender, EventArgs e) =>
            {

            };

            //Result Popup
            Button btnFinalContinue = FindViewById<Button>(Resource.Id.btnFinalContinue);
            Button btnPlayAgain = FindViewById<Button>(Resource.Id.btnPlayAgain);
            btnFinalContinue.Click += (object sender, EventArgs e) =>
            {
                ExitToMainMenu();
            };
            btnPlayAgain.Click += (object sender, EventArgs e) =>
            {
                // Play Again sets the flag so the next instance keeps the current music player,
                // and drops this instance's ad references before it finishes.
                MainActivity.boolRestarted = true;
                _adInterstitial = null;
                _rewardedAd = null;
                Intent intent = new Intent(this, typeof(ActivitySence));
                // NewTask plus Finish replaces this activity with a fresh instance, so every
                // instance field starts again at its default value.
                intent.SetFlags(ActivityFlags.NewTask);
                StartActivity(intent);
                Finish();
            };

            //Setting Game UI Fonts
            //Fonts
            Typeface ThinFont1 = Typeface.CreateFromAsset(Assets, @"ARJULIAN.TTF");
            // Two typefaces loaded from the app's assets are shared by the text views below.
            Typeface BoldFont1 = Typeface.CreateFromAsset(Assets, @"Cubano-Regular.otf");
            //Top bar
            SetFont(BoldFont1, Resource.Id.txtRounds);
            SetFont(BoldFont1, Resource.Id.txtScore);
            SetFont(BoldFont1, Resource.Id.txtBonus);
            //Game screen
            SetFont(ThinFont1, Resource.Id.txtBottomSplash);
            //Pop up
            SetFont(BoldFont1, Resource.Id.resTXTResultPointsMultiplier);
            SetFont(BoldFont1, Resource.Id.txtFinalTotalPoints);
            SetFont(BoldFont1, Resource.Id.resTXTFinalPoints);
            SetFont(BoldFont1, Resource.Id.resTXTFinalMultiplier);

            // The charm buttons map to TimeTurnerAsync, FiftyFiftyAsync and DoubleUpAsync. Their
            // handlers are async lambdas, so the purchase path can await a price without blocking
            // the UI thread.
            ImageView imgGuidance = FindViewById<ImageView>(Resource.Id.btnGuidance);
            ImageView imgTime = FindViewById<ImageView>(Resource.Id.btnTime);
            ImageView imgAbundance = FindViewById<ImageView>(Resource.Id.btnAbundance);
            ImageView btnExtraPoints = FindViewById<ImageView>(Resource.Id.imgBtnYEXTRAPOINTS);
            btnExtraPoints.Click += (sender, events) =>
            {
                ShowRewarded();
            };
            imgGuidance.Click += async (sender, events) =>
            {
                await FiftyFiftyAsync();
            };
            imgTime.Click += async (sender, events) =>
            {
                await TimeTurnerAsync();
            };
            imgAbundance.Click += async (sender, events) =>
            {
                await DoubleUpAsync();
            };

            //Charms
            ImageView imgCharm50 = FindViewById<ImageView>(Resource.Id.imgCharm50);
            // Each charm badge starts invisible; ImageFadeIn shows it when that charm is used.
            imgCharm50.Visibility = ViewStates.Invisible;
            ImageView imgCharmSplit = FindViewById<ImageView>(Resource.Id.imgCharmSplit);
            imgCharmSplit.Visibility = ViewStates.Invisible;
            ImageView imgCharm2xMulti = FindViewById<ImageView>(Resource.Id.imgCharm2xMulti);
            imgCharm2xMulti.Visibility = ViewStates.Invisible;
        }

        //Sound
        private void PlaySound(int soundId, float volume, int loop)
        {
            // Plays a loaded sample at the given volume on both channels; loop 0 plays once. Any
            // exception is swallowed, including a call when no pool was ever created because sound
            // was off at startup.
            try
            {
                if (MainActivity.boolSoundOn)
                {
                    _soundPool.Play(soundId, volume, volume, 1, loop, 1f);
                }
            }
            catch
            {
            }
        }
        private void PlayHit()
        {
            try
            {
                if (MainActivity.boolSoundOn)
                {
                    int FXHitRand = 0;
                    Random rand = new Random();
                    // Next(1, 4) returns 1, 2 or 3, so each of the three hit samples has an equal
                    // chance.
                    int intSound = rand.Next(1, 4);

                    if (intSound == 1) { FXHitRand = FXHitLow; }
                    if (intSound == 2) { FXHitRand = FXHitMid; }
                    if (intSound == 3) { FXHitRand = FXHitHigh; }

                    _soundPool.Play(FXHitRand, 1, 1, 1, 0, 1f);
                }
            }
            catch
            {
            }
        }
        //Helper method for setting fonts
        private void SetFont(Typeface tf, int i)
        {
            // Looks up the TextView with resource id i and applies the typeface to it.
            TextView txt = FindViewById<TextView>(i);
            txt.Typeface = tf;
        }

        //All this for background music transiion too stop it resetting when coming in and out, and chnaging activities
        protected override void OnPause()
        {
            base.OnPause();
            // Music pauses with the activity, so leaving the app silences it. Errors from the
            // shared player are ignored.
            try
            {
                if (MainActivity.boolMusicOn)
                {
                    MainActivity.mediaBackgroundMusic.Pause();
                }
            }
            catch
            {
            }
        }
        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                if (MainActivity.boolMusicOn)
                {
                    // Start on a paused MediaPlayer resumes from where it stopped instead of
                    // restarting the track.
                    MainActivity.mediaBackgroundMusic.Start();
                }
            }
            catch
            {
            }
        }

        //Overriding back button functionality - we don't want to double up of animations
        public override void OnBackPressed()
        {
            // Back never leaves directly: ExitPrompt asks first, and on confirmation routes
            // through ShowInterstitial.
            ExitPrompt();
        }

        //Vibration
        void Vibrate(long l)
        {
            // Vibrates for l milliseconds only when vibration is enabled; CheckAnswer passes 500
            // for a correct guess.
            if (MainActivity.boolVibrationOn)
            {
                try
                {
                    Android.OS.Vibrator vibrator = (Android.OS.Vibrator)this.ApplicationContext.GetSystemService(Context.VibratorService);
                    vibrator.Vibrate(l);
                }
                catch
                {

                }
            }
        }

        //Shows an alert popup
        private void ShowPopup(string title, string thingToDisplay)
        {
            // Informational dialog in the app's alert style with a single Close button that only
            // dismisses it.
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this, Resource.Style.AlertDialogStyle);
            alert.SetTitle(title);
            alert.SetMessage(thingToDisplay);
            alert.SetNegativeButton("Close", (senderAlert, args) => { });

            Dialog dialog = alert.Create();
            dialog.Show();
        }
        //Charms "Powerups" ------------------------------- 
        async Task TimeTurnerAsync()
        {
            // With no Time-Turners left, this offers a purchase instead. The price is fetched
            // first, and only a confirmed and successful purchase adds one charm, saves the counts
            // and re-enables the charm buttons. When offline, it only shows a connection notice.
            if (MainActivity.intCharms[0] == 0)
            {
                if (MainActivity.boolOnline)
                {
                    //Purchase
                    RiceRace.Billing purchaseItem = new RiceRace.Billing();
                    // The same product id is used for all three charm types; which count grows
                    // depends only on the index the Confirm handler increments.
                    string strCharmPrice = await purchaseItem.PurchaseGetPrice("pmg_single_charm");
                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this, Resource.Style.AlertDialogStyle);
                    alert.SetTitle("Acquire Charm");
                    alert.SetMessage("You are out of Time-Turner charms. Would you like to purchase one for " + strCharmPrice + "?");
                    alert.SetPositiveButton("Confirm", async (senderAlert, args) =>
                    {
                        // Runs when Confirm is tapped. A purchase that does not succeed leaves the
                        // count at 0 and shows nothing.
                        bool success = await purchaseItem.PurchaseItemAsync("pmg_single_charm", true);
                        if (success)
                        {
                            MainActivity.intCharms[0]++;
                            MainActivity.SaveCharms();
                            CheckCharmCount();
                            ShowPopup("Success", "You have 1 Time-Turner ready for use!");
                        }
                    }); //What to do after they press the ok button
                    alert.SetNegativeButton("Cancel", (senderAlert, args) => { }); //What to do after they press the cancel button

                    Dialog dialog = alert.Create();
                    dialog.Show();
                }
                else
                {
                    ShowPopup("Internet Required", "Please check your connection settings and try again.");
                }
            }
            else
            {
                // Usable only from round 2 onward, right after a miss, and while no split is
                // active for the current round. Otherwise the tap does nothing and no charm is
                // spent.
                if (intRounds > 1 && !boolLastRoundWasHit && !bool5050)
                {
                    PlaySound(FXPowerup, 1, 0);

                    ImageView btnTimeTurner = FindViewById<ImageView>(Resource.Id.btnTime);

                    // Shows the Time-Turner badge. This imgCharm50 view is the one
                    // ButtonsOutAnimation fades out when the round ends.
                    ImageFadeIn(Resource.Id.imgCharm50, 0);
                    btnTimeTurner.Enabled = false;
                    // Winding the counter back adds one guess. At round 5 after a miss, intRounds
                    // becomes 4 and this round's guess is scored. ButtonsOutAnimation's
                    // ShuffleDeck then brings it back to 5 instead of 6, so the game takes 13
                    // guesses before it reaches 12.
                    intRounds--;

                    TextView txtRoundCount = FindViewById<TextView>(Resource.Id.txtRounds);
                    // The top bar shows the rewound number for the replayed round.
                    txtRoundCount.Text = "Round " + intRounds.ToString() + " of 12";

                    //Now we check if there was a charm card used lally round
                    if (boolLastRoundWasSplit)
                    {
                        // If the missed round had a split, the replay gets a new split with
                        // freshly chosen open orbs, and the split badge is shown again.
                        bool5050 = true;
                        ImageFadeIn(Resource.Id.imgCharmSplit, 0);

                        //Selecting the two random orbs
                        Random rand = new Random();
                        // Next(1, 5) returns 1..4. The loop draws again until the second pick
                        // differs from the first, so exactly two orbs stay open.
                        intSplitCard1 = rand.Next(1, 5);
                        intSplitCard2 = rand.Next(1, 5);
                        while (intSplitCard2 == intSplitCard1)
                        {
                            intSplitCard2 = rand.Next(1, 5);
                        }

                        ImageView imgOrb1 = FindViewById<ImageView>(Resource.Id.Orb1);
                        ImageView imgOrb2 = FindViewById<ImageView>(Resource.Id.Orb2);
                        ImageView imgOrb3 = FindViewById<ImageView>(Resource.Id.Orb3);
                        ImageView imgOrb4 = FindViewById<ImageView>(Resource.Id.Orb4);

                        //Greying out the darkened cards
                        if (intSplitCard1 != 1 && intSplitCard2 != 1)
                        {
                            // Each orb that is neither pick is disabled and dimmed to 20% opacity,
                            // leaving exactly two orbs tappable.
                            imgOrb1.Enabled = false;
                            imgOrb1.Alpha = 0.2f;
                        }
                        if (intSplitCard1 != 2 && intSplitCard2 != 2)
                        {
                            imgOrb2.Enabled = false;
                            imgOrb2.Alpha = 0.2f;
                        }
                        if (intSplitCard1 != 3 && intSplitCard2 != 3)
                        {
                            imgOrb3.Enabled = false;
                            imgOrb3.Alpha = 0.2f;
                        }
                        if (intSplitCard1 != 4 && intSplitCard2 != 4)
                        {
                            imgOrb4.Enabled = false;
                            imgOrb4.Alpha = 0.2f;
                        }
                    }
                    // The charm is taken off only after the effect has been applied.
                    MainActivity.intCharms[0]--;
                    MainActivity.SaveCharms();
                }
            }
        }
        async Task FiftyFiftyAsync()
        {
            // Same purchase path as TimeTurnerAsync, but for charm slot 1; a charm is spent only
            // when no split is already active this round.
            if (MainActivity.intCharms[1] == 0)
            {
                if (MainActivity.boolOnline)
                {
                    //Purchase
                    RiceRace.Billing purchaseItem = new RiceRace.Billing();
                    string strCharmPrice = await purchaseItem.PurchaseGetPrice("pmg_single_charm");
                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this, Resource.Style.AlertDialogStyle);
                    alert.SetTitle("Acquire Charm");
                    alert.SetMessage("You are out of Guidance charms. Would you like to purchase one for " + strCharmPrice + "?");
                    alert.SetPositiveButton("Confirm", async (senderAlert, args) =>
                    {
                        bool success = await purchaseItem.PurchaseItemAsync("pmg_single_charm", true);
                        if (success)
                        {
                            MainActivity.intCharms[1]++;
                            MainActivity.SaveCharms();
                            CheckCharmCount();
                            ShowPopup("Success", "You have 1 Guidance Charm ready for use!");
                        }
                    }); //What to do after they press the ok button
                    alert.SetNegativeButton("Cancel", (senderAlert, args) => { }); //What to do after they press the cancel button

                    Dialog dialog = alert.Create();
                    dialog.Show();
                }
                else
                {
                    ShowPopup("Internet Required", "Please check your connection settings and try again.");
                }
            }
            else if (!bool5050) // One split a round; a Time-Turner may have restored it already
            {
                // Guidance stays disabled for the rest of the round; CheckCharmCount re-enables it
                // when the next round's buttons come in.
                ImageView btnFiftyFifty = FindViewById<ImageView>(Resource.Id.btnGuidance);
                btnFiftyFifty.Enabled = false;
                PlaySound(FXPowerup, 1, 0);

                //Set this to twi for 50/50
                bool5050 = true;
                ImageView btnTimeTurner = FindViewById<ImageView>(Resource.Id.btnTime);
                // The Time-Turner button is only dimmed here, not disabled; TimeTurnerAsync itself
                // refuses while bool5050 is set.
                btnTimeTurner.Alpha = 0.5f;
                ImageFadeIn(Resource.Id.imgCharmSplit, 0);

                //Selecting the two random orbs
                Random rand = new Random();
                // Example: picks 3 and 1 leave Orb1 and Orb3 open, and CheckAnswer will then set
                // intAnswer to either 2 or 0.
                intSplitCard1 = rand.Next(1, 5);
                intSplitCard2 = rand.Next(1, 5);
                while (intSplitCard2 == intSplitCard1)
                {
                    intSplitCard2 = rand.Next(1, 5);
                }

                ImageView imgOrb1 = FindViewById<ImageView>(Resource.Id.Orb1);
                ImageView imgOrb2 = FindViewById<ImageView>(Resource.Id.Orb2);
                ImageView imgOrb3 = FindViewById<ImageView>(Resource.Id.Orb3);
                ImageView imgOrb4 = FindViewById<ImageView>(Resource.Id.Orb4);

                //Greying out the darkened cards
                if (intSplitCard1 != 1 && intSplitCard2 != 1)
                {
                    imgOrb1.Enabled = false;
                    imgOrb1.Alpha = 0.2f;
                }
                if (intSplitCard1 != 2 && intSplitCard2 != 2)
                {
                    imgOrb2.Enabled = false;
                    imgOrb2.Alpha = 0.2f;
                }
                if (intSplitCard1 != 3 && intSplitCard2 != 3)
                {
                    imgOrb3.Enabled = false;
                    imgOrb3.Alpha = 0.2f;
                }
                if (intSplitCard1 != 4 && intSplitCard2 != 4)
                {
                    imgOrb4.Enabled = false;
                    imgOrb4.Alpha = 0.2f;
                }
                // The count is lowered and saved at once, so the charm is spent even if the player
                // forfeits before guessing.
                MainActivity.intCharms[1]--;
                MainActivity.SaveCharms();
            }
        }

        //The 2x multiplier for the current game score
        async Task DoubleUpAsync()
        {
            // Same purchase path as the other charms, for slot 2. Using the charm sets
            // boolDoubleUp, which ShowResult reads once when the game ends.
            if (MainActivity.intCharms[2] == 0)
            {
                if (MainActivity.boolOnline)
                {
                    //Purchase
                    RiceRace.Billing purchaseItem = new RiceRace.Billing();
                    string strCharmPrice = await purchaseItem.PurchaseGetPrice("pmg_single_charm");
                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this, Resource.Style.AlertDialogStyle);
                    alert.SetTitle("Acquire Charm");
                    alert.SetMessage("You are out of Abundance charms. Would you like to purchase one for " + strCharmPrice + "?");
                    alert.SetPositiveButton("Confirm", async (senderAlert, args) =>
                    {
                        bool success = await purchaseItem.PurchaseItemAsync("pmg_single_charm", true);
                        if (success)
                        {
                            MainActivity.intCharms[2]++;
                            MainActivity.SaveCharms();
                            CheckCharmCount();
                            ShowPopup("Success", "You have 1 Abundance Charm ready for use!");
                        }
                    }); //What to do after they press the ok button
                    alert.SetNegativeButton("Cancel", (senderAlert, args) => { }); //What to do after they press the cancel button

                    Dialog dialog = alert.Create();
                    dialog.Show();
                }
                else
                {
                    ShowPopup("Internet Required", "Please check your connection settings and try again.");
                }
            }
            else
            {
                ImageView btn2xMulti = FindViewById<ImageView>(Resource.Id.btnAbundance);
                btn2xMulti.Enabled = false;
                // The flag stays set for the rest of this game.
                boolDoubleUp = true;
                ImageFadeIn(Resource.Id.imgCharm2xMulti, 0);
                PlaySound(FXPowerup, 1, 0);
                MainActivity.intCharms[2]--;
                MainActivity.SaveCharms();
            }
        }

        /// <summary>
        /// Checks no counts at all: it re-enables all three charm buttons. Each charm method
        /// handles a zero count itself by offering a purchase.
        /// </summary>
        private void CheckCharmCount() //Resets all charm buttons to active
        {
            ImageView btnTime = FindViewById<ImageView>(Resource.Id.btnTime);
            ImageView btnGuidance = FindViewById<ImageView>(Resource.Id.btnGuidance);
            ImageView btnAbundance = FindViewById<ImageView>(Resource.Id.btnAbundance);

            btnGuidance.Enabled = btnAbundance.Enabled = btnTime.Enabled = true;
        }

        //Exit methods
        private void ExitPrompt()
        {
            // Confirming a forfeit goes through ShowInterstitial(true), so a loaded ad plays
            // before the main menu. No score or points are saved on this path.
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this, Resource.Style.AlertDialogStyle);
            alert.SetTitle("Leave Game");
            alert.SetMessage("Are you sure you want to forfeit? All points for this game will be lost.");
            alert.SetPositiveButton("Exit", (senderAlert, args) =>
            {
                ShowInterstitial(true);
            }); //What to do after they press the ok button
            alert.SetNegativeButton("Cancel", (senderAlert, args) => { }); //What to do after they press the cancel button

            Dialog dialog = alert.Create();
            dialog.Show();
        }

        //Shuffle the deck
        private void ShuffleDeck()
        {
            //Incrememnt round
            intRounds++;
            // Starts each round: raises the counter, deals four orbs, picks the answer, then fades
            // the buttons in, which reopens input.
            TextView txtRoundCount = FindViewById<TextView>(Resource.Id.txtRounds);
            txtRoundCount.Text = "Round " + intRounds.ToString() + " of 12";

            Random rand = new Random();

            ImageView imgOrb1 = FindViewById<ImageView>(Resource.Id.Orb1);
            ImageView imgOrb2 = FindViewById<ImageView>(Resource.Id.Orb2);
            ImageView imgOrb3 = FindViewById<ImageView>(Resource.Id.Orb3);
            ImageView imgOrb4 = FindViewById<ImageView>(Resource.Id.Orb4);

            //Get four random orbs
            int[] intOrbColours = { 1, 2, 3, 4, 5 };
            // Sorting the five group numbers by random keys shuffles them. Taking the first four
            // gives four distinct groups, so no two orbs share a group. For example, {3, 5, 1, 4,
            // 2} deals groups 3, 5, 1 and 4, and group 2 is left out.
            intOrbColours = intOrbColours.OrderBy(x => rand.Next()).ToArray();

            //Apply image resources
            intOrbResources = new int[] { FetchImage(intOrbColours[0], rand.Next(1, 4)), FetchImage(intOrbColours[1], rand.Next(1, 4)), FetchImage(intOrbColours[2], rand.Next(1, 4)), FetchImage(intOrbColours[3], rand.Next(1, 4)) };

            // Orb n shows intOrbResources[n - 1], which keeps the tap index and the image index
            // the same.
            imgOrb1.SetImageResource(intOrbResources[0]);
            imgOrb2.SetImageResource(intOrbResources[1]);
            imgOrb3.SetImageResource(intOrbResources[2]);
            imgOrb4.SetImageResource(intOrbResources[3]);

            //Choose rand winning int
            intAnswer = rand.Next(0, 4);
            intWinningRes = intOrbResources[intAnswer];

            //Animate buttons back in
            ButtonsInAnimation();
        }
        /// <summary>
        /// Maps a group number 1..5 and a shade 1..3 to a drawable id. Any other pair leaves 0, and
        /// ShuffleDeck only passes values inside these ranges.
        /// </summary>
        private int FetchImage(int foodgroup, int imageNumber)
        {
            int intOrbRes = 0;

            //Each of these contains a dark, medium and light
            //Bar foodgroup + greatRank
            if (foodgroup == 1)
            {
                if (imageNumber == 1) { intOrbRes = Resource.Drawable.lightfood4; }
                if (imageNumber == 2) { intOrbRes = Resource.Drawable.lightfood5; }
                if (imageNumber == 3) { intOrbRes = Resource.Drawable.lightfood6; }
            }
            //Cerial foodgorup + bonusRank
            if (foodgroup == 2)
            {
                if (imageNumber == 1) { intOrbRes = Resource.Drawable.lightfood1; }
                if (imageNumber == 2) { intOrbRes = Resource.Drawable.lightfood2; }
                if (imageNumber == 3) { intOrbRes = Resource.Drawable.lightfood3; }
            }
            //carb foodgroup + okRank
            if (foodgroup == 3)
            {
                if (imageNumber == 1) { intOrbRes = Resource.Drawable.lightfood7; }
                if (imageNumber == 2) { intOrbRes = Resource.Drawable.lightfood8; }
                if (imageNumber == 3) { intOrbRes = Resource.Drawable.lightfood9; }
            }
            //flying foodgroup + badRank
            if (foodgroup == 4)
            {
                if (imageNumber == 1) { intOrbRes = Resource.Drawable.balloon; }
                if (imageNumber == 2) { intOrbRes = Resource.Drawable.balloon2; }
                if (imageNumber == 3) { intOrbRes = Resource.Drawable.balloon3; }
            }
            //soft foodgroup + currentMessage
            if (foodgroup == 5)
            {
                if (imageNumber == 1) { intOrbRes = Resource.Drawable.lightfood10; }
                if (imageNumber == 2) { intOrbRes = Resource.Drawable.lightfood11; }
                if (imageNumber == 3) { intOrbRes = Resource.Drawable.lightfood12; }
            }
            return intOrbRes;
        }

        private async void CheckAnswer(int orbChoice)
        {
            //Checking if they are allowed to enter this loop, they can't choose an answer while the animation is playing, or when the results are shown
            if (boolButtonsEnabled)
            {
                // Cleared at once so that further taps during the reveal are ignored until
                // ButtonsInAnimation enables input again.
                boolButtonsEnabled = false;
                //Part 1: Hide the galaxy rock, and show the real one
                ImageView galaxyRock = FindViewById<ImageView>(Resource.Id.galaxyRock);
                galaxyRock.Visibility = ViewStates.Gone;
                galaxyRock.Alpha = 0; //We use alpha coz the orb glow isn't moving fast enough, so we allow 500ms asynchronous for the glow to fade, then we pop the real orb on and the galaxy rock off


                //Part 2: Set the orb to the winning image, then fade this in
                ImageView revealedRock = FindViewById<ImageView>(Resource.Id.revealedRock);

                //Set up the 50/50 to be correct always
                if (bool5050)
                {
                    // With a split active, the answer is picked again here, at tap time, from the
                    // two open orbs. The winner is therefore always an orb the player can choose.
                    // For example, intSplitCard2 = 4 gives intAnswer 3 and Orb4's image.
                    Random rand = new Random();
                    int randAnswerOption = rand.Next(0, 2);
                    if (randAnswerOption == 0)
                    {
                        intAnswer = intSplitCard1 - 1;
                    }
                    else
                    {
                        intAnswer = intSplitCard2 - 1;
                    }
                    // intWinningRes is read again so the reveal shows the image of the newly
                    // chosen answer.
                    intWinningRes = intOrbResources[intAnswer];
                }

                // The revealed rock shows the winning orb's image, not the one that was tapped.
                revealedRock.SetImageResource(intWinningRes);
                revealedRock.Visibility = ViewStates.Visible;

                Android.Views.Animations.Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.fade_in);
                anim.Duration = 500;
                revealedRock.StartAnimation(anim);
                // Scoring waits for the 500 ms reveal to end. This handler then compares the tap
                // with intAnswer, updates the score text, pauses another 500 ms and starts
                // ButtonsOutAnimation, which leads to the next round or to the results.
                anim.AnimationEnd += async (object sender1, Animation.AnimationEndEventArgs e1) => //When this animation finishes, we fade out the other buttons
                {

                    //Answer check
                    if (intAnswer == orbChoice)
                    {
                        //ANSWER IS CORRECT!!!!
                        intScore++;
                        // A correct guess gets the sparkle, a random hit sound and a 500 ms
                        // vibration; sound and vibration each check their own setting.
                        SparkleAnimation(false);
                        PlayHit();
                        Vibrate(500);
                        // Recorded for TimeTurnerAsync, which only rewinds after a miss.
                        boolLastRoundWasHit = true;
                    }
                    else
                    {
                        boolLastRoundWasHit = false;
                        //ANSWER IS WRONG :(
                    }

                    TextView txtScore = FindViewById<TextView>(Resource.Id.txtScore);
                    txtScore.Text = "Score: " + intScore.ToString();

                    //Delay and WIND DOWN
                    await Task.Delay(500);

                    ButtonsOutAnimation();
                };

                //If charm cards, fade one out
                if (bool5050)
                {
                    // This block runs straight after the reveal starts, before its end handler.
                    // The split is used up for this round and remembered in boolLastRoundWasSplit
                    // for a possible Time-Turner.
                    bool5050 = false;
                    boolLastRoundWasSplit = true;
                    ImageFadeOut(Resource.Id.imgCharmSplit, 0);
                }
                else
                {
                    boolLastRoundWasSplit = false;
                }
            }
        }

        //Private data calling methods
        private void ShowResult()
        {
            //Points earned:
            TextView resTXTTopPoints = FindViewById<TextView>(Resource.Id.resTXTTopPoints);
            // Builds the points breakdown: 50 for finishing, 50 per correct guess, 100 more per
            // correct guess above 3, and 500 for a perfect 12. One multiplier is then applied to
            // the sum.
            TextView resTXTStooristPoints = FindViewById<TextView>(Resource.Id.resTXTStooristPoints);
            TextView resTXTAverageePoints = FindViewById<TextView>(Resource.Id.resTXTAverageePoints);
            TextView resTXTPerfectPoints = FindViewById<TextView>(Resource.Id.resTXTPerfectPoints);
            TextView txtResultPointsMultiplier = FindViewById<TextView>(Resource.Id.resTXTResultPointsMultiplier);
            TextView txtResultPointsCrystalMultiplier = FindViewById<TextView>(Resource.Id.resTXTResultPointsCrystalMultiplier);
            TextView txtFinalTotalPoints = FindViewById<TextView>(Resource.Id.txtFinalTotalPoints);

            boolButtonsEnabled = false;
            bool boolTrophy = false;
            //Main Message
            txtFinalTotalPoints.Text = "FINAL SCORE:  " + intScore.ToString();

            // Example: a score of 5 gives 50 + 250 = 300, plus (5 - 3) * 100 = 200, for 500 before
            // the multiplier. A perfect 12 gives 50 + 600 + 900 + 500 = 2050, or 4100 with
            // Abundance.
            int points = 50 + (50 * intScore);
            resTXTTopPoints.Text = "+50";
            resTXTAverageePoints.Text = "+" + (50 * intScore).ToString();
            // Only a score above 3 sets the trophy flag passed to CheckChallenges. At 3 or less,
            // this row's text is left as the layout set it.
            if (intScore > 3)
            {
                boolTrophy = true;
                resTXTStooristPoints.Text = "+" + ((intScore - 3) * 100).ToString();
                points += (intScore - 3) * 100;
            }
            if (intScore == 12)
            {
                resTXTPerfectPoints.Text = "+500";
                points += 500;
            }
            if (boolDoubleUp) //2x multiplier
            {
                txtResultPointsCrystalMultiplier.Text = "2x";
                points *= 2;
            }
            else
            {
                txtResultPointsCrystalMultiplier.Text = MainActivity.dblMultiplier.ToString() + "x"; //Premium multiplier - Based on premimum membership only
                // Without Abundance, the premium multiplier applies and the cast truncates: 550 at
                // 1.25 is 687.5, which is stored as 687.
                points = (int)(points * MainActivity.dblMultiplier);
            }

            // This text gets the final total after the multiplier; the multiplier label itself is
            // set just above.
            txtResultPointsMultiplier.Text = points.ToString();

            //Overlay needs un-graying
            RelativeLayout popupHolder = FindViewById<RelativeLayout>(Resource.Id.UIPopupHolder);
            popupHolder.Visibility = ViewStates.Visible;

            //Animate Results scroll in sideways
            FadeInResult();

            PlaySound(FXReward, 1, 0);

            // Points are credited and saved here. They are also kept in intFinalPoints so a
            // rewarded ad can add the same amount again.
            MainActivity.UpdatePoints(points);
            SaveScoreData(intScore, points);
            intFinalPoints = points;

            MainActivity.CheckChallenges(boolTrophy, DateTime.Now);
        }

        /// <summary>
        /// The top score is written only when it beats the stored one. Total points and history are
        /// written only while boolOnline is set, so offline games add nothing to either.
        /// </summary>
        public static void SaveScoreData(int score, int points)
        {
            //We only count the scores when playing from the main menu
            ISharedPreferences scenceSharedPrefs = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            // One editor collects every change, and Commit writes them together synchronously.
            ISharedPreferencesEditor editor = scenceSharedPrefs.Edit();

            // The stored best defaults to 0, so any positive first score becomes the top score.
            if (score > scenceSharedPrefs.GetInt("TopScoreScence", 0))
            {
                editor.PutInt("TopScoreScence", score);
            }
            if (MainActivity.boolOnline)
            {
                editor.PutInt("TotalPointsScence", scenceSharedPrefs.GetInt("TotalPointsScence", 0) + points); //Total points saved
                // Appends an entry of the form ~SC followed by the points to the stored history
                // text; a 500-point game adds ~SC500.
                editor.PutString("PointsHistory", PointsHistory() + "~SC" + points.ToString()); //Game itself adds it's own points to the history, as it closes the app on return
            }

            editor.Commit();
        }
        static string PointsHistory()
        {
            ISharedPreferences sharedPrefs = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            // Returns the stored history, or the starting text History: when nothing has been
            // saved yet.
            return sharedPrefs.GetString("PointsHistory", "History: ");
        }
        private void ExitToMainMenu()
        {
            //Let's stop the game music, incase the exit animation gets left behind
            if (MainActivity.boolMusicOn)
            {
                try
                {
                    MainActivity.mediaBackgroundMusic.Stop();
                }
                catch
                {
                }
            }

            //Resetting the main menu so the popups show
            Intent intent = new Intent(this, typeof(MainActivity));
            // A new MainActivity is started and this one finished, so Back cannot return to the
            // finished game.
            intent.SetFlags(ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }

        //Animations-----------------------------
        //Smoke and orb background rotation animations
        private void SmokeAnimation()
        {
            // Loops without end: RepeatCount -1 means infinite, and Reverse plays every other pass
            // backwards.
            RunOnUiThread(() =>
            {
                ImageView smokeBackground = FindViewById<ImageView>(Resource.Id.SenceSmokeBackground);
                Android.Views.Animations.Animation mummyAn = AnimationUtils.LoadAnimation(this, Resource.Animation.rotate_clockwise_last_mummy);
                mummyAn.RepeatMode = Android.Views.Animations.RepeatMode.Reverse;
                mummyAn.RepeatCount = -1;
                smokeBackground.StartAnimation(mummyAn);
            });
        }
        private void StarAnimation()
        {
            // Same endless back-and-forth rotation as SmokeAnimation, applied to the star image.
            RunOnUiThread(() =>
            {
                ImageView starOrb = FindViewById<ImageView>(Resource.Id.starOrb);
                Android.Views.Animations.Animation StarAn = AnimationUtils.LoadAnimation(this, Resource.Animation.star_rotate_for_quiz);
                StarAn.RepeatMode = Android.Views.Animations.RepeatMode.Reverse;
                StarAn.RepeatCount = -1;
                starOrb.StartAnimation(StarAn);
            });
        }
        //Animation methods
        private void AnimationFirstEntry()
        {
            ButtonsInAnimation();
        }
        private void AnimationHit()
        {
        }

        private void GalaxySpinAnimation()
        {
            //First we set the READY For animation Starts -- this is the one that has been cut in half by the black backgound
            ImageView revealedRock = FindViewById<ImageView>(Resource.Id.revealedRock);
            // Sets the idle state that CheckAnswer later swaps for the reveal: revealed image
            // hidden, spinning rock visible.
            revealedRock.Visibility = ViewStates.Gone;

            //Now we fire the galaxy off
            ImageView galaxyRockBackground = FindViewById<ImageView>(Resource.Id.galaxyRock);
            galaxyRockBackground.Visibility = ViewStates.Visible;
            Android.Views.Animations.Animation galaxyBackgroundrotate = AnimationUtils.LoadAnimation(this, Resource.Animation.rotate_clockwise_galaxy_rock);
            galaxyRockBackground.Visibility = ViewStates.Visible;


            galaxyRockBackground.StartAnimation(galaxyBackgroundrotate);

            //Now, the orb glow
            ImageView GalaxyGlow = FindViewById<ImageView>(Resource.Id.galaxyGlow);
            // The glow behind the rock gets its own spin animation, started separately from the
            // rock's rotation.
            Android.Views.Animations.Animation galaxySpinRotate = AnimationUtils.LoadAnimation(this, Resource.Animation.rotate_clockwise_galaxy_spin);
            GalaxyGlow.StartAnimation(galaxySpinRotate);
        }

        private void ImageFadeIn(int view, int offset)
        {
            ImageView img = FindViewById<ImageView>(view);
            // Fades the view from transparent to opaque over 500 ms, starting after offset ms.
            // FillAfter keeps it opaque once the animation ends.
            AlphaAnimation imageFade = new AlphaAnimation(0, 1);
            imageFade.Duration = 500;
            imageFade.StartOffset = offset;

            imageFade.FillAfter = true;
            img.Visibility = ViewStates.Visible;
            img.StartAnimation(imageFade);
        }
        private void ImageFadeOut(int input, int delay)
        {
            // The view is set invisible immediately, and a 500 ms fade_out is then started on it
            // after delay ms.
            ImageView img = FindViewById<ImageView>(input);
            Android.Views.Animations.Animation fadeOut = AnimationUtils.LoadAnimation(this, Resource.Animation.fade_out);

            fadeOut.StartOffset = delay;
            img.Visibility = ViewStates.Invisible;
            fadeOut.Duration = 500;
            img.StartAnimation(fadeOut);
        }
        private void ImageInRight(int i)
        {
            ImageView img = FindViewById<ImageView>(i);
            // Plays pop_in_right on the view after a 500 ms start delay.
            Android.Views.Animations.Animation popInRight = AnimationUtils.LoadAnimation(this, Resource.Animation.pop_in_right);
            popInRight.StartOffset = 500;
            img.StartAnimation(popInRight);
        }
        private void ImageInLeft(int i)
        {
            ImageView img = FindViewById<ImageView>(i);
            Android.Views.Animations.Animation popInLeft = AnimationUtils.LoadAnimation(this, Resource.Animation.pop_in_left);
            popInLeft.StartOffset = 500;
            img.StartAnimation(popInLeft);
        }

        private void ImageInDown(int i)
        {
        }
        private void ImageInUp(int i)
        {
        }

        //Animation for the buttons, leaving and entering with eachother
        private void ButtonsInAnimation()
        {
            //Enable the buttons
            ImageView Orb1 = FindViewById<ImageView>(Resource.Id.Orb1);
            ImageView Orb2 = FindViewById<ImageView>(Resource.Id.Orb2);
            ImageView Orb3 = FindViewById<ImageView>(Resource.Id.Orb3);
            ImageView Orb4 = FindViewById<ImageView>(Resource.Id.Orb4);
            // Re-enables all four orbs and restores full opacity, undoing any greying left by a
            // split in the last round.
            Orb3.Enabled = Orb4.Enabled = Orb1.Enabled = Orb2.Enabled = true;
            Orb3.Alpha = Orb4.Alpha = Orb1.Alpha = Orb2.Alpha = 1f;
            CheckCharmCount(); // Charms used last round come back

            LinearLayout leftButtonLayout = FindViewById<LinearLayout>(Resource.Id.leftButtonHolder);
            LinearLayout rightButtonLayout = FindViewById<LinearLayout>(Resource.Id.rightButtonHolder);

            Android.Views.Animations.Animation leftAnimIn = AnimationUtils.LoadAnimation(this, Resource.Animation.fade_in);
            leftAnimIn.Duration = 500;
            Android.Views.Animations.Animation rightAnimIn = AnimationUtils.LoadAnimation(this, Resource.Animation.fade_in);
            // The right-hand holder fades in over 500 ms and the left-hand one starts 300 ms
            // later, so both are fully in after about 800 ms.
            rightAnimIn.StartOffset = 300;
            rightAnimIn.Duration = 500;
            leftAnimIn.FillAfter = rightAnimIn.FillAfter = true;
            //Arguments for when animation finish, so they can cheat the game 
            rightAnimIn.AnimationEnd += (object sender, Animation.AnimationEndEventArgs e) =>
            {
                // Input opens only when the later fade ends, so taps made while the holders are
                // still fading in are ignored.
                boolButtonsEnabled = true;
            };

            //Hiding the revealed image
            ImageView revealedRock = FindViewById<ImageView>(Resource.Id.revealedRock);
            // Returns to the idle look: revealed orb hidden, and the galaxy rock visible again at
            // full opacity, because CheckAnswer set its alpha to 0.
            revealedRock.Visibility = ViewStates.Gone;
            ImageView galaxyRock = FindViewById<ImageView>(Resource.Id.galaxyRock);
            galaxyRock.Visibility = ViewStates.Visible;
            galaxyRock.Alpha = 1f;

            //Running the animations
            rightButtonLayout.StartAnimation(leftAnimIn);
            leftButtonLayout.StartAnimation(rightAnimIn);
        }
        private void ButtonsOutAnimation()
        {
            LinearLayout leftButtonLayout = FindViewById<LinearLayout>(Resource.Id.leftButtonHolder);
            LinearLayout rightButtonLayout = FindViewById<LinearLayout>(Resource.Id.rightButtonHolder);

            Android.Views.Animations.Animation leftAnimOut = AnimationUtils.LoadAnimation(this, Resource.Animation.fade_out);
            // The left holder fades out over 500 ms and the right holder 300 ms later. The end of
            // the later fade decides what happens next.
            leftAnimOut.Duration = 500;
            Android.Views.Animations.Animation rightAnimOut = AnimationUtils.LoadAnimation(this, Resource.Animation.fade_out);
            rightAnimOut.StartOffset = 300;
            leftAnimOut.FillAfter = rightAnimOut.FillAfter = true;
            rightAnimOut.Duration = 500;

            ImageView ImageOut = FindViewById<ImageView>(Resource.Id.imgCharm50);
            // The Time-Turner badge, if shown, fades out after 500 ms, so it lasts only for the
            // replayed round.
            if (ImageOut.Visibility == ViewStates.Visible)
            {
                ImageFadeOut(Resource.Id.imgCharm50, 500);
            }

            //Arguments for when animation finish, so they can cheat the game 
            rightAnimOut.AnimationEnd += (object sender, Animation.AnimationEndEventArgs e) =>
            {
                //Call for buttons, reset that shit
                if (intRounds < 12)
                {
                    // Rounds below 12 deal again, and that deal's fade-in reopens input.
                    ShuffleDeck();
                }
                else {
                    // After round 12, input stays closed; ShowInterstitial(false) ends at
                    // ShowResult whether or not an ad is shown.
                    boolButtonsEnabled = false;
                    //Towards results, first we show the iinterstitial addbanner
                    ShowInterstitial(false);
                }
            };

            //Running the animations
            leftButtonLayout.StartAnimation(leftAnimOut);
            rightButtonLayout.StartAnimation(rightAnimOut);
        }
        private void SparkleAnimation(bool boolInitial) //This determines whether we show it on resume also, which we don't
        {
            //Setting the main image on there
            ImageView Sparkle = FindViewById<ImageView>(Resource.Id.Sparkle);
            // Shows the sparkle at 80% opacity for one flip_back_fade pass, and hides it again
            // when that pass ends.
            Android.Views.Animations.Animation fadeSparkle = AnimationUtils.LoadAnimation(this, Resource.Animation.flip_back_fade);
            Sparkle.Alpha = 0.8f;
            if (!boolInitial)
            {
                Sparkle.Visibility = ViewStates.Visible;
            }
            //Firing sparkle
            Sparkle.Visibility = ViewStates.Visible;
            Sparkle.StartAnimation(fadeSparkle);

            fadeSparkle.AnimationEnd += (object sender, Animation.AnimationEndEventArgs e) =>
            {

                Sparkle.Visibility = ViewStates.Gone;
            };
        }
        private void FadeInResult()
        {
            ImageView imgResultBack = FindViewById<ImageView>(Resource.Id.imgResultBack);
            Android.Views.Animations.Animation fadeinResultBack1 = AnimationUtils.LoadAnimation(this, Resource.Animation.fade_in);
            // The results backdrop fades in over 3 s. Both result halves share one fade_in
            // instance that keeps the resource's own duration.
            fadeinResultBack1.Duration = 3000;

            LinearLayout leftResult = FindViewById<LinearLayout>(Resource.Id.leftResult);
            LinearLayout rightResult = FindViewById<LinearLayout>(Resource.Id.rightResult);

            Android.Views.Animations.Animation fadeinResult = AnimationUtils.LoadAnimation(this, Resource.Animation.fade_in);

            imgResultBack.StartAnimation(fadeinResultBack1);
            leftResult.StartAnimation(fadeinResult);
            rightResult.StartAnimation(fadeinResult);
        }

        //Managing ads
        private void CallInterstitial()
        {
            // Only one interstitial is requested per instance; once one has loaded, later calls
            // return at once.
            if (_adInterstitial != null)
            {
                return;
            }

            AdRequest request = new AdRequest.Builder().Build();

            string adId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
            // In test mode, a different ad unit id is requested.
            if (MainActivity.testModeAds)
            {
                adId = "ca-app-pub-3940256099942544/1033173712";
            }
            Android.Gms.Ads.Hack.InterstitialAd.Load(this, adId, request, interstitialListener);

            //Event for the Ad loaded
            interstitialListener.AdLoaded += delegate
            {
                // The loaded ad is taken from the listener when AdLoaded fires. Until then
                // _adInterstitial stays null and ShowInterstitial skips the ad.
                _adInterstitial = interstitialListener.adInterstitial;
            };
        }

        //Show an interstitial in between activities
        public void ShowInterstitial(bool leaving)
        {
            //Only call the interstitial if premium wasn't bought, otherwise just continue playing the game
            if (MainActivity.boolRemoveAds)
            {
                // Every branch ends in the same place: ExitToMainMenu when leaving, otherwise
                // ShowResult. This holds whether ads are removed, the ad is shown and closed, no
                // ad has loaded, or showing throws.
                if (leaving)
                {
                    ExitToMainMenu();
                }
                else
                {
                    ShowResult();
                }
            }
            else
            {
                try
                {
                    if (_adInterstitial != null)
                    {
                        FSCallback callback = new FSCallback();
                        _adInterstitial.FullScreenContentCallback = callback;
                        // The next step waits for the ad to close, so the results or the menu
                        // appear only after the full-screen ad is dismissed.
                        callback.AdClosed += delegate
                        {
                            if (leaving)
                            {
                                ExitToMainMenu();
                            }
                            else
                            {
                                ShowResult();
                            }
                        };
                        _adInterstitial.Show(this);
                    }
                    else
                    {
                        if (leaving)
                        {
                            ExitToMainMenu();
                        }
                        else
                        {
                            ShowResult();
                        }
                    }
                }
                catch
                {
                    if (leaving)
                    {
                        ExitToMainMenu();
                    }
                    else
                    {
                        ShowResult();
                    }
                }
            }
        }

        //Same as above but for the Reward ad
        private void CallRewarded()
        {
            // Requests a rewarded ad while no reward has been paid. The right result half and the
            // extra-points button stay hidden, with Loading... shown, until the ad arrives; a
            // failed request leaves them hidden.
            if (!boolRewardGiven)
            {
                LinearLayout replayholder = FindViewById<LinearLayout>(Resource.Id.rightResult);
                replayholder.Visibility = ViewStates.Gone;
                TextView txtEXTRAPoints = FindViewById<TextView>(Resource.Id.txtEXTRAPoints);
                txtEXTRAPoints.Text = "Loading...";
                ImageView btnExtraPoints = FindViewById<ImageView>(Resource.Id.imgBtnYEXTRAPOINTS);
                btnExtraPoints.Visibility = ViewStates.Gone;

                _rewardedAd = null;
                boolRewardGiven = false;
                try
                {
                    string adId = "YOUR_REWARDED_AD_UNIT_ID";
                    if (MainActivity.testModeAds)
                    {
                        adId = "ca-app-pub-3940256099942544/5224354917";
                    }
                    AdRequest request = new AdRequest.Builder().Build();
                    // A new listener for each request, so the AdLoaded handler below is attached
                    // once per load.
                    rewardedVidListener = new MainPage.Ads.RewardedVidListenerCustom();
                    Android.Gms.Ads.Hack.RewardedAd.Load(this, adId, request, rewardedVidListener);

                    //Event for the Ad loaded
                    rewardedVidListener.AdLoaded += delegate
                    {
                        _rewardedAd = rewardedVidListener.adRewarded;
                        replayholder.Visibility = ViewStates.Visible;
                        txtEXTRAPoints.Text = "Double your total points";
                        btnExtraPoints.Visibility = ViewStates.Visible;
                    };
                }
                catch
                {
                }
            }
        }
        private void ShowRewarded()
        {
            try
            {
                // Plays the loaded ad. The reward callback awards points. Closing the ad clears it
                // and asks for another one, which CallRewarded skips once a reward has been given.
                if (_rewardedAd != null)
                {
                    MainPage.Ads.RewardedVideoRewardListener rewardListener = new MainPage.Ads.RewardedVideoRewardListener();
                    rewardListener.OnRewarded += delegate
                    {
                        OnRewarded();
                    };
                    FSCallback callback = new FSCallback();
                    _rewardedAd.FullScreenContentCallback = callback;
                    callback.AdClosed += delegate
                    {
                        _rewardedAd = null;
                        CallRewarded();
                    };

                    _rewardedAd.Show(this, rewardListener);
                }
                else
                {
                    // No ad is loaded yet, so a new load is started and the player is told to try
                    // again later.
                    CallRewarded();
                    Toast.MakeText(this, "Error playing video, try again later.", ToastLength.Long).Show();
                }
            }
            catch
            {
                Toast.MakeText(this, "Error playing video, try again later.", ToastLength.Long).Show();
            }
        }

        public void OnRewarded()
        {
            // Pays out intFinalPoints a second time, doubling this game's credit; a 500-point game
            // adds another 500. The button is hidden, and boolRewardGiven stops further ad loads.
            Toast.MakeText(this, intFinalPoints.ToString() + " Bonus Points awarded!", ToastLength.Long).Show();

            LinearLayout replayholder = FindViewById<LinearLayout>(Resource.Id.rightResult);
            TextView txtEXTRAPoints = FindViewById<TextView>(Resource.Id.txtEXTRAPoints);

            txtEXTRAPoints.Text = intFinalPoints.ToString() + " Bonus Points awarded!";
            ImageView btnExtraPoints = FindViewById<ImageView>(Resource.Id.imgBtnYEXTRAPOINTS);
            btnExtraPoints.Visibility = ViewStates.Gone;

            // The bonus is credited through UpdatePoints only; the totals and history written by
            // SaveScoreData are left unchanged.
            MainActivity.UpdatePoints(intFinalPoints);
            PlaySound(FXReward, 1, 0);

            _rewardedAd = null;
            boolRewardGiven = true;
        }

        /////DEBUGGING METHODS-----------------
        //Debugging method for showing messages on the screen
        private void DebugPopup(string s)
        {
            // Shows the given text in a dialog titled Debug result: with a Close button that only
            // dismisses it.
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this, Resource.Style.AlertDialogStyle);
            alert.SetTitle("Debug result:");
            alert.SetMessage(s);
            alert.SetNegativeButton("Close", (senderAlert, args) => { });

            Dialog dialog = alert.Create();
            dialog.Show();
        }

        //Expections
        private void exceptionCatcher(Exception e, int intErrorMethod)
        {
            // Shows a closing notice with Report and Close. Both choices end at ExitToMainMenu;
            // Report first starts the email intent.
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this, Resource.Style.AlertDialogStyle);
            alert.SetTitle("Whoops!");
            alert.SetMessage("Unfortunately a problem occurred and this game needs to close." + System.Environment.NewLine + System.Environment.NewLine + "You have been awarded 100 points as compensation. Please help us prevent future problems by reporting this error!");
            alert.SetPositiveButton("Report", (senderAlert, args) =>
            {
                sendErrorMessage(e, intErrorMethod);
            });
            alert.SetNegativeButton("Close", (senderAlert, args) =>
            {
                ExitToMainMenu();
            });

            Dialog dialog = alert.Create();
            dialog.Show();
            // The 100 compensation points are credited as soon as the dialog is shown, before the
            // player taps either button.
            MainActivity.UpdatePoints(100);
        }
        private void sendErrorMessage(Exception e, int intErrorMethod)
        {
            // Builds an email draft through ActionSend containing the exception text, the error
            // code from intErrorMethod and the app version, then leaves the game straight away.
            Intent intent = new Intent(Intent.ActionSend);
            intent.PutExtra(Intent.ExtraEmail, new string[] { "support@minigames-studio.example" });
            intent.PutExtra(Intent.ExtraSubject, "PMG Error Report");

            string strMessage = "Error report for 'Psychic Mini Games' on Android. v " + MainActivity.strCurrentVersion + System.Environment.NewLine + System.Environment.NewLine;
            strMessage = strMessage + "Thank you for helping us improve. Please take a moment to tell us what you were doing in the app when the problem occurred." + System.Environment.NewLine + System.Environment.NewLine;
            strMessage = strMessage + "When the problem occurred I was: " + System.Environment.NewLine + System.Environment.NewLine;
            strMessage = strMessage + "The error generated was: " + e.ToString() + ": (1." + intErrorMethod.ToString() + "in V." + MainActivity.strCurrentVersion;
            intent.PutExtra(Intent.ExtraText, strMessage);

            // The message/rfc822 type narrows the chooser to apps that handle email.
            intent.SetType("message/rfc822");
            StartActivity(intent);

            ExitToMainMenu();
        }

    }
    #endregion
}
