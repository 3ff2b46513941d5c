/*
 * Runs one 20-round guessing game: each round the player taps one of five cards, a random card
 * from 1 to 5 is revealed, and a match adds a point. CheckAnswer reveals the answer and hands off
 * to ResetRounds, which advances the round and either fades the cards back in through
 * FadeButtonsIn or, after round 20, goes through ShowInterstitial to ShowResult, which turns the
 * score into points and saves them. The boolButtonsEnabled field gates input between these steps.
 * Three charm power-ups, counted in the shared MainActivity.intCharms array, change a round or the
 * payout, and offer an in-app purchase when their count is zero. Interstitial and rewarded ads
 * load at creation, and the rewarded ad pays intFinalPoints a second time.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Firebase.Database;
using Firebase;
using Plugin.InAppBilling;

namespace Android_PsychicMiniGames
{
    /// <summary>
    /// Portrait is fixed, so the activity is not recreated by rotation in the middle of a round and
    /// the round and score fields are not lost.
    /// </summary>
    [Activity(Label = "ActivityVoyance", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityVoyance : Activity
    {
        /// <summary>
        /// Draws the revealed card in an ordinary round; Next(1, 6) yields 1 to 5, one value for
        /// each card button.
        /// </summary>
        Random r = new Random();
        /// <summary>
        /// Starts at 1 and is raised by ResetRounds after every answer. The Time-Turner lowers it
        /// again, so the same round number is replayed.
        /// </summary>
        int intRounds = 1;
        /// <summary>
        /// Counts correct guesses, including 50/50 coin-flip wins. It ranges from 0 to 20 and
        /// drives the whole payout in ShowResult.
        /// </summary>
        int intScore;
        /// <summary>
        /// Card number from 1 to 5 that SetImage shows as the revealed constellation for the
        /// current round.
        /// </summary>
        int intAnswer;
        /// <summary>
        /// First live card of a 50/50 split, drawn from 1 to 3 so it always sits among the left
        /// three buttons.
        /// </summary>
        int intSplitCard1;
        /// <summary>
        /// Second live card of a 50/50 split, drawn from 4 to 5. The two split cards can therefore
        /// never be the same card.
        /// </summary>
        int intSplitCard2;

        /// <summary>
        /// True only while the cards are shown and waiting for a tap. It blocks double taps during
        /// the reveal delay and makes the back button do nothing outside that window.
        /// </summary>
        bool boolButtonsEnabled;
        /// <summary>
        /// Set when the previous round scored. The Time-Turner refuses to run when it is true, so
        /// only a missed round can be replayed.
        /// </summary>
        bool boolLastRoundWasHit;
        /// <summary>
        /// True while a 50/50 split is active for the current round. CheckAnswer clears it on the
        /// next tap, and it also blocks the Time-Turner and a second split.
        /// </summary>
        bool bool5050;
        /// <summary>
        /// Once set, it stays true for the rest of the game. ShowResult then uses a fixed 2x in
        /// place of MainActivity.dblMultiplier; the two multipliers do not stack.
        /// </summary>
        bool boolDoubleUp;
        /// <summary>
        /// Set only when a 50/50 round was lost. It lets the Time-Turner set up a split again when
        /// it rewinds that round.
        /// </summary>
        bool boolLastRoundWasSplit;

        // Rewarded Ad objects
        Android.Gms.Ads.Interstitial.InterstitialAd _adInterstitial;
        /// <summary>
        /// Cleared when the ad is shown or a reward is paid, so a used ad is never shown twice.
        /// </summary>
        Android.Gms.Ads.Rewarded.RewardedAd _rewardedAd;
        /// <summary>
        /// Static, so a replayed game reaches the pool made by the previous instance. OnCreate
        /// releases it before building a new one.
        /// </summary>
        public static Android.Media.SoundPool _soundPool;
        /// <summary>
        /// The FX fields hold sample ids returned by SoundPool.Load. They stay 0 when sound is off,
        /// because loading is skipped in that case.
        /// </summary>
        int FXHitLow;
        int FXHitMid;
        int FXHitHigh;
        int FXReward;
        int FXPowerup;
        /// <summary>
        /// Holds the final total computed in ShowResult. OnRewarded pays this amount again, which
        /// doubles the player's earnings.
        /// </summary>
        int intFinalPoints;
        /// <summary>
        /// Once true, CallRewarded stops loading further rewarded ads, so the bonus can be claimed
        /// only once per game.
        /// </summary>
        bool boolRewardGiven;
        /// <summary>
        /// Replaced with a fresh listener on each CallRewarded. Its AdLoaded event hands the loaded
        /// ad to _rewardedAd.
        /// </summary>
        MainPage.Ads.RewardedVidListenerCustom rewardedVidListener = new MainPage.Ads.RewardedVidListenerCustom();
        MainPage.Ads.AdlistenerCustom interstitialListener = new MainPage.Ads.AdlistenerCustom();
        /// <summary>
        /// Sets up music, sounds, the layout and its handlers, then starts the idle animations,
        /// shows the first round, and begins loading both ads. Delegations must run after
        /// SetContentView, because it looks up views by id.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Requested before SetContentView; Android rejects window features once content is
            // set.
            RequestWindowFeature(WindowFeatures.NoTitle);
            //Remove title bar  
            if (!MainActivity.boolRestarted)
            {
                // A replayed game keeps the player already created by the previous instance, so
                // the music carries on without restarting.
                MainActivity.mediaBackgroundMusic = MediaPlayer.Create(this, Resource.Raw.space_sounds);
            }
            // Looping is set on every entry, whichever instance created the player.
            MainActivity.mediaBackgroundMusic.Looping = true;
            if (MainActivity.boolMusicOn && !MainActivity.boolRestarted)
            {
                MainActivity.mediaBackgroundMusic.Start();
            }

            if (MainActivity.boolSoundOn)
            {
                // A previous game's pool is released first, so replaying does not leave the old
                // pool's samples loaded.
                _soundPool?.Release();
                // Up to 10 streams can play at once on the music stream; the final 0 is the
                // sample-rate quality argument.
                _soundPool = new SoundPool(10, Android.Media.Stream.Music, 0);
                FXHitLow = _soundPool.Load(this, Resource.Raw.hit_low, 1);
                FXHitMid = _soundPool.Load(this, Resource.Raw.hit_mid, 1);
                FXHitHigh = _soundPool.Load(this, Resource.Raw.hit_high, 1);
                FXReward = _soundPool.Load(this, Resource.Raw.fx_reward, 1);
                FXPowerup = _soundPool.Load(this, Resource.Raw.fx_powerup, 1);
                // Load only starts loading; the entry sound plays once its sample is ready.
                _soundPool.LoadComplete += (sender, e) => { if (e.SampleId == FXReward) PlaySound(FXReward, 1, 0); };
            }

            // Cross-fades from the previous screen using the fade-in and fade-out animation
            // resources.
            OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.fadeout);

            // Keeps the display on while the player thinks between taps.
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);//Prevent screen from timing out
            SetContentView(Resource.Layout.RightHandSide);
            Delegations();
            StarAnimation();
            SmokeAnimation();
            AnimationFirstEntry();
            CallInterstitial();
            CallRewarded();
        }
        /// <summary>
        /// Wires each button to its handler, applies the fonts and hides the overlays that should
        /// start out invisible. It is called once, from OnCreate.
        /// </summary>
        private void Delegations()
        {
            //LAYOUT BUTTON EVENTS
            ImageView btnBack = FindViewById<ImageView>(Resource.Id.btnRefresh);
            ImageView btnCard1 = FindViewById<ImageView>(Resource.Id.btnPower1);
            ImageView btnCard2 = FindViewById<ImageView>(Resource.Id.btnPower2);
            ImageView btnCard3 = FindViewById<ImageView>(Resource.Id.btnPower3);
            ImageView btnCard4 = FindViewById<ImageView>(Resource.Id.btnPower4);
            ImageView btnCard5 = FindViewById<ImageView>(Resource.Id.btnPower5);
            ImageView Sparkle = FindViewById<ImageView>(Resource.Id.imgSparkle);
            Sparkle.Visibility = ViewStates.Invisible;


            btnBack.Click += delegate
            {
                OnBackPressed();
            };

            // The five card buttons pass their position, 1 to 5, which CheckAnswer compares
            // against intAnswer or the split cards.
            btnCard1.Click += delegate
            {
                CheckAnswer(1);
            };
            btnCard2.Click += delegate
            {
                CheckAnswer(2);
            };
            btnCard3.Click += delegate
            {
                CheckAnswer(3);
            };
            btnCard4.Click += delegate
            {
                CheckAnswer(4);
            };
            btnCard5.Click += delegate
            {
                CheckAnswer(5);
            };

            //GAME OVER
            Button btnExitToMenu = FindViewById<Button>(Resource.Id.btnMainMenu);
            Button btnPlayAgain = FindViewById<Button>(Resource.Id.btnPlayAgain);
            btnExitToMenu.Click += delegate
            {
                ExitToMainMenu();
            };
            // Starts a fresh instance and finishes this one, so all round and score fields start
            // again from their initial values. boolRestarted tells the new OnCreate to reuse the
            // running music.
            btnPlayAgain.Click += delegate
            {
                MainActivity.boolRestarted = true;
                // Dropping the ad references means this instance will not show them. The new
                // instance loads its own ads.
                _adInterstitial = null;
                _rewardedAd = null;
                Intent intent = new Intent(this, typeof(ActivityVoyance));
                intent.SetFlags(ActivityFlags.NewTask);
                StartActivity(intent);
                Finish();
            };

            //SET FONTS
            Typeface tfScore = Typeface.CreateFromAsset(Assets, "ARJULIAN.TTF");
            Typeface tfTitle = Typeface.CreateFromAsset(Assets, "Cubano-Regular.otf");
            SetFont(tfTitle, Resource.Id.textRound);
            SetFont(tfTitle, Resource.Id.textScore);
            SetFont(tfTitle, Resource.Id.textTitle);
            SetFont(tfScore, Resource.Id.textPoints);
            SetFont(tfTitle, Resource.Id.textFinal);
            SetFont(tfTitle, Resource.Id.textScore2);
            SetFont(tfTitle, Resource.Id.textDoubleUp);
            SetFont(tfTitle, Resource.Id.textTimeTurner);

            //POWERUPS
            ImageView btnTime = FindViewById<ImageView>(Resource.Id.btnTime);
            ImageView btn5050 = FindViewById<ImageView>(Resource.Id.btn5050);
            ImageView btnDoubleUp = FindViewById<ImageView>(Resource.Id.btnDoubleUp);

            //INSTANT PAYOUT EVENT
            ImageView btnWebsite = FindViewById<ImageView>(Resource.Id.btnWebsite);
            // The bonus button plays the rewarded ad. It is visible only after CallRewarded's
            // AdLoaded handler reveals it.
            btnWebsite.Click += delegate
            {
                ShowRewarded();
            };

            //POWER EVENTS
            btnTime.Click += async delegate
            {
                await TimeTurnerAsync();
            };
            btn5050.Click += async delegate
            {
                await FiftyFiftyAsync();
            };
            btnDoubleUp.Click += async delegate
            {
                await DoubleUpAsync();
            };

            //POWERUP INDICATORS HIDDEN
            ImageView imgTimeReverse = FindViewById<ImageView>(Resource.Id.imgTimeReverse);
            // The three indicator overlays start hidden. ImageFadeIn shows each one when its
            // power-up is used.
            imgTimeReverse.Visibility = ViewStates.Invisible;
            ImageView imgSplit = FindViewById<ImageView>(Resource.Id.imgSplit);
            imgSplit.Visibility = ViewStates.Invisible;
            ImageView imgDoubleUp = FindViewById<ImageView>(Resource.Id.imgDoubleUp);
            imgDoubleUp.Visibility = ViewStates.Invisible;
        }
        /// <summary>
        /// Plays a loaded sample at the same volume on both channels; loop 0 plays once. Any
        /// failure, such as a pool that was never created because sound was off at entry, is
        /// swallowed.
        /// </summary>
        private void PlaySound(int soundId, float volume, int loop)
        {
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
        /// <summary>
        /// Picks one of three hit sounds at random: Next(1, 4) yields 1, 2 or 3, and each value
        /// maps to one sample.
        /// </summary>
        private void PlayHit()
        {
            try
            {
                if (MainActivity.boolSoundOn)
                {
                    int HitSound = 0;
                    System.Random randomNumberGenerator = new System.Random();
                    int intSound = randomNumberGenerator.Next(1, 4);
                    if (intSound == 1) { HitSound = FXHitLow; }
                    if (intSound == 2) { HitSound = FXHitMid; }
                    if (intSound == 3) { HitSound = FXHitHigh; }
                    _soundPool.Play(HitSound, 1, 1, 1, 0, 1f);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Applies a typeface to the TextView with the given resource id.
        /// </summary>
        private void SetFont(Typeface tf, int i)
        {
            TextView tv = FindViewById<TextView>(i);
            tv.Typeface = tf;
        }
        /// <summary>
        /// The back key only opens the forfeit prompt while the cards are waiting for a tap. During
        /// the reveal and on the results screen it does nothing.
        /// </summary>
        public override void OnBackPressed()
        {
            if (boolButtonsEnabled)
            {
                ExitPrompt();
            }
        }
        /// <summary>
        /// Vibrates for l milliseconds when vibration is enabled. A missing vibrator or a refused
        /// request is ignored.
        /// </summary>
        private void Vibrate(long l)
        {
            if (MainActivity.boolVibrationOn)
            {
                try
                {
                    var v = (Vibrator)ApplicationContext.GetSystemService(Context.VibratorService);
                    v.Vibrate(l);
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// Handles a card tap. When a split is active, a coin flip decides the round: heads makes
        /// the tapped card the answer; tails reveals the other split card. Otherwise a random card
        /// is drawn and compared. A hit shows the answer for 1500 ms and a miss for 500 ms before
        /// ResetRounds runs. The score label is updated once that delay has passed.
        /// </summary>
        private async void CheckAnswer(int choice)
        {
            if (boolButtonsEnabled)
            {
                // Cleared at once, before any await, so a second tap during the reveal is ignored.
                boolButtonsEnabled = false;
                FadeButtonsOut();
                if (bool5050)
                {
                    // The split lasts for one tap only; clearing it here means the next round
                    // starts normal.
                    bool5050 = false;
                    System.Random rnd = new System.Random();
                    int intCoin = rnd.Next(0, 2);//Coin flip to see if it's right or not
                    if (intCoin == 0)
                    {
                        // On a win the answer is forced to the tapped card, so the reveal always
                        // matches the tap.
                        intAnswer = choice;
                        SetImage();
                        ImageFadeIn(Resource.Id.imgRoundAnswer, 0);
                        intScore += 1;
                        SparkleAnimation(false);
                        PlayHit();
                        RearGlowAnimation();
                        Vibrate(500);
                        boolLastRoundWasHit = true;
                        boolLastRoundWasSplit = false;
                        // The split frame is faded out whether the flip wins or loses.
                        ImageFadeOut(Resource.Id.imgSplit, 0);
                        await Task.Delay(1500);
                        ResetRounds();
                    }
                    else
                    {
                        // Shows whichever split card was not tapped. For example, with split cards
                        // 2 and 5, tapping 5 makes the answer 2, and tapping 2 makes it 5.
                        intAnswer = intSplitCard1;
                        if (choice == intSplitCard1)
                        {
                            intAnswer = intSplitCard2;
                        }
                        SetImage();
                        ImageFadeIn(Resource.Id.imgRoundAnswer, 0);
                        ImageFadeOut(Resource.Id.imgSplit, 0);
                        await Task.Delay(500);
                        boolLastRoundWasHit = false;
                        // Marks the miss as a split loss, so a Time-Turner used next round sets up
                        // a split again.
                        boolLastRoundWasSplit = true;
                        ResetRounds();
                    }
                }
                else
                {
                    // Each of the five cards has a one-in-five chance in an ordinary round.
                    intAnswer = r.Next(1, 6);
                    SetImage();
                    ImageFadeIn(Resource.Id.imgRoundAnswer, 0);
                    if (choice == intAnswer)
                    {
                        intScore += 1;
                        SparkleAnimation(false);
                        PlayHit();
                        RearGlowAnimation();
                        Vibrate(500);
                        boolLastRoundWasHit = true;
                        boolLastRoundWasSplit = false;
                        await Task.Delay(1500);
                        ResetRounds();
                    }
                    else
                    {
                        await Task.Delay(500);
                        boolLastRoundWasHit = false;
                        boolLastRoundWasSplit = false;
                        ResetRounds();
                    }
                }
                // Reached after ResetRounds has started. ResetRounds is async void and returns at
                // its first await, so the label changes while the answer image is fading out.
                TextView tvScore = FindViewById<TextView>(Resource.Id.textScore);
                tvScore.Text = "Score: " + intScore.ToString();

            }
        }
        /// <summary>
        /// Fades the answer out, waits 500 ms, and hides the Time-Turner indicator if it is
        /// showing. It then advances the round. Rounds 2 to 20 show the cards again. When the
        /// counter passes 20, meaning after the twentieth answer, it ends the game through
        /// ShowInterstitial(false).
        /// </summary>
        private async void ResetRounds()
        {
            ImageFadeOut(Resource.Id.imgRoundAnswer, 500);
            await Task.Delay(500);
            ImageView imgTimeReverse = FindViewById<ImageView>(Resource.Id.imgTimeReverse);
            if (imgTimeReverse.Visibility == ViewStates.Visible)
            {
                ImageFadeOut(Resource.Id.imgTimeReverse, 500);
            }

            intRounds += 1;
            // intRounds has already been raised here, so a value of 21 means all 20 rounds are
            // done.
            if (intRounds < 21)
            {
                TextView tvRound = FindViewById<TextView>(Resource.Id.textRound);
                tvRound.Text = "Round " + intRounds.ToString() + " of 20";
                FadeButtonsIn();
            }
            else
            {
                ShowInterstitial(false);
            }
        }
        /// <summary>
        /// Pauses the shared music while the activity is hidden. OnResume restarts it, and errors
        /// from the player are ignored in both.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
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
                    MainActivity.mediaBackgroundMusic.Start();
                }
            }
            catch { }
        }
        /// <summary>
        /// Maps intAnswer 1 to 5 onto its constellation drawable. Any other value leaves RoundImg
        /// at 0.
        /// </summary>
        private void SetImage()
        {
            //CHOICE
            ImageView imgAnswer = FindViewById<ImageView>(Resource.Id.imgRoundAnswer);
            int RoundImg = 0;
            if (intAnswer == 1) { RoundImg = Resource.Drawable.leo; }
            if (intAnswer == 2) { RoundImg = Resource.Drawable.ursa; }
            if (intAnswer == 3) { RoundImg = Resource.Drawable.phenix; }
            if (intAnswer == 4) { RoundImg = Resource.Drawable.lupus; }
            if (intAnswer == 5) { RoundImg = Resource.Drawable.asver; }
            imgAnswer.SetImageResource(RoundImg);
        }
        /// <summary>
        /// Shows a simple themed dialog whose only button closes it.
        /// </summary>
        private void ShowPopup(string title, string thingToDisplay)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.MyDialogTheme);
            alert.SetTitle(title);
            alert.SetMessage(thingToDisplay);
            alert.SetNegativeButton("Close", (senderAlert, args) =>
            {

            });
            Dialog dialog = alert.Create();
            dialog.Show();
        }
        /// <summary>
        /// With no Time-Turner charms, it offers to buy one when online, or explains that a
        /// connection is needed. Otherwise, from round 2 on, after a miss and with no split active,
        /// it lowers the round counter so the missed round is replayed, then spends one charm and
        /// saves the count.
        /// </summary>
        private async Task TimeTurnerAsync()
        {
            if (MainActivity.intCharms[0] == 0)
            {
                if (MainActivity.boolOnline)
                {
                    RiceRace.Billing Bill = new RiceRace.Billing();
                    // Fetches the display price for the single-charm product. All three power-ups
                    // use this same product id.
                    string strUpgrade = await Bill.PurchaseGetPrice("pmg_single_charm");

                    AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.MyDialogTheme);
                    alert.SetTitle("Acquire Charm");
                    alert.SetMessage("You are out of Time-Turner charms. Would you like to purchase one for " + strUpgrade + "?");
                    alert.SetPositiveButton("Confirm", async (senderAlert, args) =>
                    {
                        // Only a successful purchase adds a charm. CheckCharmCount then re-enables
                        // the power-up buttons so the new charm can be used straight away.
                        bool upgrade = await Bill.PurchaseItemAsync("pmg_single_charm", true);
                        if (upgrade)
                        {
                            MainActivity.intCharms[0]++;
                            MainActivity.SaveCharms();
                            CheckCharmCount();
                            ShowPopup("Success", "You have 1 Time-Turner ready for use!");
                        }
                    });
                    alert.SetNegativeButton("Cancel", (senderAlert, args) => { });
                    Dialog dialog = alert.Create();
                    dialog.Show();
                }
                else
                {
                    ShowPopup("Internet Required", "Please check your connection settings and try again.");
                }
            }
            else if (intRounds > 1 && !boolLastRoundWasHit && !bool5050)
            {
                PlaySound(FXPowerup, 1, 0);
                ImageView btnTime = FindViewById<ImageView>(Resource.Id.btnTime);
                ImageFadeIn(Resource.Id.imgTimeReverse, 0);
                // Disabled until the next FadeButtonsIn, whose CheckCharmCount call enables it
                // again.
                btnTime.Enabled = false;
                // For example, after missing round 6 the counter reads 7; this sets it back to 6,
                // so 20 answers are still needed in total.
                intRounds -= 1;
                TextView tvRound = FindViewById<TextView>(Resource.Id.textRound);
                tvRound.Text = "Round " + intRounds.ToString() + " of 20";
                // A fresh split pair is drawn here, so the two live cards can differ from the ones
                // shown in the lost round.
                if (boolLastRoundWasSplit)//Restore last round's split answer cards
                {
                    bool5050 = true;
                    System.Random rnd = new System.Random();
                    intSplitCard1 = rnd.Next(1, 4);
                    intSplitCard2 = rnd.Next(4, 6);
                    ImageView btn1 = FindViewById<ImageView>(Resource.Id.btnPower1);
                    ImageView btn2 = FindViewById<ImageView>(Resource.Id.btnPower2);
                    ImageView btn3 = FindViewById<ImageView>(Resource.Id.btnPower3);
                    ImageView btn4 = FindViewById<ImageView>(Resource.Id.btnPower4);
                    ImageView btn5 = FindViewById<ImageView>(Resource.Id.btnPower5);
                    ImageFadeIn(Resource.Id.imgSplit, 0);

                    // Every button that is not one of the two split cards is disabled and dimmed
                    // to 20% opacity, leaving exactly two tappable cards.
                    if (intSplitCard1 != 1)
                    {
                        btn1.Enabled = false;
                        btn1.Alpha = 0.2f;
                    }
                    if (intSplitCard1 != 2)
                    {
                        btn2.Enabled = false;
                        btn2.Alpha = 0.2f;
                    }
                    if (intSplitCard1 != 3)
                    {
                        btn3.Enabled = false;
                        btn3.Alpha = 0.2f;
                    }
                    if (intSplitCard2 != 4)
                    {
                        btn4.Enabled = false;
                        btn4.Alpha = 0.2f;
                    }
                    if (intSplitCard2 != 5)
                    {
                        btn5.Enabled = false;
                        btn5.Alpha = 0.2f;
                    }
                }
                // The charm is spent only after the effect has been applied. SaveCharms persists
                // the shared count.
                MainActivity.intCharms[0] -= 1;
                MainActivity.SaveCharms();
            }
        }
        /// <summary>
        /// With no Guidance charms, it offers the same purchase flow. Otherwise it narrows the
        /// round to two cards, one from 1 to 3 and one from 4 to 5, and CheckAnswer then settles
        /// the round with a coin flip.
        /// </summary>
        private async Task FiftyFiftyAsync()
        {
            if (MainActivity.intCharms[1] == 0)
            {
                if (MainActivity.boolOnline)
                {
                    RiceRace.Billing Bill = new RiceRace.Billing();
                    string strUpgrade = await Bill.PurchaseGetPrice("pmg_single_charm");

                    AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.MyDialogTheme);
                    alert.SetTitle("Acquire Charm");
                    alert.SetMessage("You are out of Guidance charms. Would you like to purchase one for " + strUpgrade + "?");
                    alert.SetPositiveButton("Confirm", async (senderAlert, args) =>
                    {
                        bool upgrade = await Bill.PurchaseItemAsync("pmg_single_charm", true);
                        if (upgrade)
                        {
                            MainActivity.intCharms[1]++;
                            MainActivity.SaveCharms();
                            CheckCharmCount();
                            ShowPopup("Success", "You have 1 Guidance Charm ready for use!");
                        }
                    });
                    alert.SetNegativeButton("Cancel", (senderAlert, args) => { });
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
                ImageView btn5050 = FindViewById<ImageView>(Resource.Id.btn5050);
                // Disabled until the next round's CheckCharmCount. The bool5050 guard also stops a
                // second split in the same round.
                btn5050.Enabled = false;
                PlaySound(FXPowerup, 1, 0);
                bool5050 = true;
                ImageView btnTime = FindViewById<ImageView>(Resource.Id.btnTime);
                // Only dimmed, not disabled; TimeTurnerAsync itself refuses while bool5050 is
                // true.
                btnTime.Alpha = 0.5f;//Grey time turner out as it can no longer be used
                ImageFadeIn(Resource.Id.imgSplit, 0);//Show split frame
                System.Random rnd = new System.Random();
                intSplitCard1 = rnd.Next(1, 4);
                intSplitCard2 = rnd.Next(4, 6);
                ImageView btn1 = FindViewById<ImageView>(Resource.Id.btnPower1);
                ImageView btn2 = FindViewById<ImageView>(Resource.Id.btnPower2);
                ImageView btn3 = FindViewById<ImageView>(Resource.Id.btnPower3);
                ImageView btn4 = FindViewById<ImageView>(Resource.Id.btnPower4);
                ImageView btn5 = FindViewById<ImageView>(Resource.Id.btnPower5);
                if (intSplitCard1 != 1)
                {
                    btn1.Enabled = false;
                    btn1.Alpha = 0.2f;
                }
                if (intSplitCard1 != 2)
                {
                    btn2.Enabled = false;
                    btn2.Alpha = 0.2f;
                }
                if (intSplitCard1 != 3)
                {
                    btn3.Enabled = false;
                    btn3.Alpha = 0.2f;
                }
                if (intSplitCard2 != 4)
                {
                    btn4.Enabled = false;
                    btn4.Alpha = 0.2f;
                }
                if (intSplitCard2 != 5)
                {
                    btn5.Enabled = false;
                    btn5.Alpha = 0.2f;
                }
                // The charm is spent and saved once the split is in place.
                MainActivity.intCharms[1] -= 1;
                MainActivity.SaveCharms();
            }
        }
        /// <summary>
        /// With no Abundance charms, it offers the purchase flow. Otherwise it sets boolDoubleUp,
        /// so ShowResult pays the end-of-game total at a fixed 2x, and spends one charm.
        /// </summary>
        private async Task DoubleUpAsync()
        {
            if (MainActivity.intCharms[2] == 0)
            {
                if (MainActivity.boolOnline)
                {
                    RiceRace.Billing Bill = new RiceRace.Billing();
                    string strUpgrade = await Bill.PurchaseGetPrice("pmg_single_charm");

                    AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.MyDialogTheme);
                    alert.SetTitle("Acquire Charm");
                    alert.SetMessage("You are out of Abundance charms. Would you like to purchase one for " + strUpgrade + "?");
                    alert.SetPositiveButton("Confirm", async (senderAlert, args) =>
                    {
                        bool upgrade = await Bill.PurchaseItemAsync("pmg_single_charm", true);
                        if (upgrade)
                        {
                            MainActivity.intCharms[2]++;
                            MainActivity.SaveCharms();
                            CheckCharmCount();
                            ShowPopup("Success", "You have 1 Abundance Charm ready for use!");
                        }
                    });
                    alert.SetNegativeButton("Cancel", (senderAlert, args) => { });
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
                ImageView btnDoubleUp = FindViewById<ImageView>(Resource.Id.btnDoubleUp);
                // Disabled only until the next round; CheckCharmCount enables it again.
                btnDoubleUp.Enabled = false;
                boolDoubleUp = true;
                ImageFadeIn(Resource.Id.imgDoubleUp, 0);
                PlaySound(FXPowerup, 1, 0);
                MainActivity.intCharms[2] -= 1;
                MainActivity.SaveCharms();
            }
        }
        /// <summary>
        /// Enables all three power-up buttons without reading the charm counts. A tap with a zero
        /// count leads to the purchase dialog instead of the effect.
        /// </summary>
        private void CheckCharmCount()
        {
            ImageView btnTime = FindViewById<ImageView>(Resource.Id.btnTime);
            ImageView btn5050 = FindViewById<ImageView>(Resource.Id.btn5050);
            ImageView btnDoubleUp = FindViewById<ImageView>(Resource.Id.btnDoubleUp);
            btnTime.Enabled = btn5050.Enabled = btnDoubleUp.Enabled = true;
        }
        /// <summary>
        /// Asks before leaving mid-game. Confirming goes through ShowInterstitial(true), so the
        /// player exits to the menu and no result is shown or saved.
        /// </summary>
        private void ExitPrompt()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.MyDialogTheme);
            alert.SetTitle("Leave Game");
            alert.SetMessage("Are you sure you want to forfeit? All points for this game will be lost.");
            alert.SetPositiveButton("Exit", (senderAlert, args) =>
            {
                ShowInterstitial(true);
            });
            alert.SetNegativeButton("Cancel", (senderAlert, args) =>
            {

            });
            Dialog dialog = alert.Create();
            dialog.Show();
        }
        /// <summary>
        /// Stops the shared music when it is on, then opens the main menu as a new task and
        /// finishes this game.
        /// </summary>
        private void ExitToMainMenu()
        {
            if (MainActivity.boolMusicOn)
            {
                try
                {
                    MainActivity.mediaBackgroundMusic.Stop();
                }
                catch
                {
                    //Error with music player
                }
            }
            Intent intent = new Intent(this, typeof(MainActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }
        /// <summary>
        /// Starts the galaxy spin, fades in the round banner after 250 ms, and shows the first
        /// round's cards, which enables input.
        /// </summary>
        private void AnimationFirstEntry()
        {
            GalaxyAnimation(Resource.Id.imgGalaxy);
            ImageFadeIn(Resource.Id.imgRoundBanner, 250);
            FadeButtonsIn();
        }
        /// <summary>
        /// Twinkles the central stars forever. A RepeatCount of -1 means infinite, and Reverse
        /// makes each cycle play back the other way.
        /// </summary>
        private void StarAnimation()
        {
            RunOnUiThread(() =>
            {
                ImageView imgCenter = FindViewById<ImageView>(Resource.Id.imgCenterStars);
                Animation fadeAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.star_twinkle);
                fadeAnimation.RepeatMode = RepeatMode.Reverse;
                fadeAnimation.RepeatCount = -1;
                imgCenter.StartAnimation(fadeAnimation);
                fadeAnimation.AnimationEnd += delegate
                {

                };

            });
        }
        /// <summary>
        /// Rotates the smoke layer back and forth forever, using the same infinite reverse repeat
        /// as the stars.
        /// </summary>
        private void SmokeAnimation()
        {
            RunOnUiThread(() =>
            {
                ImageView smoke = FindViewById<ImageView>(Resource.Id.imgSmokeSpin);
                Animation smokeAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.smoke_rotate);
                smokeAnimation.RepeatMode = RepeatMode.Reverse;
                smokeAnimation.RepeatCount = -1;
                smoke.StartAnimation(smokeAnimation);
                smokeAnimation.AnimationEnd += delegate
                {

                };

            });
        }
        private void AnimationHit()
        {
        }
        /// <summary>
        /// Spins the view with the given id once, using the rotate_8s animation.
        /// </summary>
        private void GalaxyAnimation(int input)
        {
            ImageView imgGalaxy = FindViewById<ImageView>(input);
            Animation spin = AnimationUtils.LoadAnimation(this, Resource.Animation.rotate_8s);
            imgGalaxy.StartAnimation(spin);
        }
        /// <summary>
        /// Fades a view from transparent to opaque over 500 ms after offset milliseconds. It is
        /// made visible first, and FillAfter keeps it opaque when the animation ends.
        /// </summary>
        private void ImageFadeIn(int view, int offset)
        {
            ImageView img = FindViewById<ImageView>(view);
            AlphaAnimation fade = new AlphaAnimation(0.0f, 1.0f);
            fade.Duration = 500;
            fade.StartOffset = offset;
            fade.FillAfter = true;
            img.Visibility = ViewStates.Visible;
            img.StartAnimation(fade);
        }
        /// <summary>
        /// Marks the view invisible at once; the fade-out animation still draws it while it runs,
        /// and the view stays hidden afterwards. The delay becomes the animation's start offset.
        /// </summary>
        private void ImageFadeOut(int input, int delay)
        {
            ImageView img = FindViewById<ImageView>(input);
            Animation fade = AnimationUtils.LoadAnimation(this, Resource.Animation.fadeout);
            fade.StartOffset = delay;
            img.Visibility = ViewStates.Invisible;
            img.StartAnimation(fade);
        }
        /// <summary>
        /// Same pattern as the image fades, applied to a LinearLayout using the fade-in animation
        /// resource.
        /// </summary>
        private void LayoutFadeIn(int input, int delay)
        {
            LinearLayout lay = FindViewById<LinearLayout>(input);
            Animation fade = AnimationUtils.LoadAnimation(this, Resource.Animation.abc_fade_in);
            fade.StartOffset = delay;
            lay.Visibility = ViewStates.Visible;
            lay.StartAnimation(fade);
        }
        private void LayoutFadeOut(int input, int delay)
        {
            LinearLayout lay = FindViewById<LinearLayout>(input);
            Animation fade = AnimationUtils.LoadAnimation(this, Resource.Animation.fadeout);
            fade.StartOffset = delay;
            lay.Visibility = ViewStates.Invisible;
            lay.StartAnimation(fade);
        }
        /// <summary>
        /// Starts a new round. Alpha and Enabled are reset first, which undoes any dimming from a
        /// split. The card backgrounds then fade in 50 ms apart, from 0 to 200 ms, with the buttons
        /// following from 200 to 400 ms. Input is enabled before the fades finish.
        /// </summary>
        private void FadeButtonsIn()
        {
            //TURN OFF ALL POWERS OTHERS
            ImageView btnPower1 = FindViewById<ImageView>(Resource.Id.btnPower1);
            ImageView btnPower2 = FindViewById<ImageView>(Resource.Id.btnPower2);
            ImageView btnPower3 = FindViewById<ImageView>(Resource.Id.btnPower3);
            ImageView btnPower4 = FindViewById<ImageView>(Resource.Id.btnPower4);
            ImageView btnPower5 = FindViewById<ImageView>(Resource.Id.btnPower5);
            btnPower1.Alpha = btnPower2.Alpha = btnPower3.Alpha = btnPower4.Alpha = btnPower5.Alpha = 1;
            btnPower1.Enabled = btnPower2.Enabled = btnPower3.Enabled = btnPower4.Enabled = btnPower5.Enabled = true;
            ImageFadeIn(Resource.Id.imgPower1, 0);
            ImageFadeIn(Resource.Id.imgPower2, 50);
            ImageFadeIn(Resource.Id.imgPower3, 100);
            ImageFadeIn(Resource.Id.imgPower4, 150);
            ImageFadeIn(Resource.Id.imgPower5, 200);
            ImageFadeIn(Resource.Id.btnPower1, 200);
            ImageFadeIn(Resource.Id.btnPower2, 250);
            ImageFadeIn(Resource.Id.btnPower3, 300);
            ImageFadeIn(Resource.Id.btnPower4, 350);
            ImageFadeIn(Resource.Id.btnPower5, 400);
            boolButtonsEnabled = true;
            CheckCharmCount();
        }
        /// <summary>
        /// Mirrors FadeButtonsIn: the buttons go first, from 0 to 200 ms, and the card images
        /// follow, from 200 to 400 ms.
        /// </summary>
        private void FadeButtonsOut()
        {
            ImageFadeOut(Resource.Id.btnPower1, 0);
            ImageFadeOut(Resource.Id.btnPower2, 50);
            ImageFadeOut(Resource.Id.btnPower3, 100);
            ImageFadeOut(Resource.Id.btnPower4, 150);
            ImageFadeOut(Resource.Id.btnPower5, 200);
            ImageFadeOut(Resource.Id.imgPower1, 200);
            ImageFadeOut(Resource.Id.imgPower2, 250);
            ImageFadeOut(Resource.Id.imgPower3, 300);
            ImageFadeOut(Resource.Id.imgPower4, 350);
            ImageFadeOut(Resource.Id.imgPower5, 400);
        }
        /// <summary>
        /// Shows the sparkle overlay after a 500 ms offset and hides it again when the animation
        /// ends.
        /// </summary>
        private void SparkleAnimation(bool boolInitial)
        {
            ImageView Sparkle = FindViewById<ImageView>(Resource.Id.imgSparkle);
            Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.sparkle);
            Sparkle.Visibility = ViewStates.Visible;
            anim.StartOffset = 500;//Let chosen button go glow first
            Sparkle.StartAnimation(anim);
            anim.AnimationEnd += delegate
            {
                Sparkle.Visibility = ViewStates.Invisible;
            };
        }
        /// <summary>
        /// Plays the hit glow behind the cards after 500 ms. The second AnimationEnd handler hides
        /// the glow once it finishes.
        /// </summary>
        private void RearGlowAnimation()
        {
            ImageView Glow = FindViewById<ImageView>(Resource.Id.imgRearHitGlow);
            Animation anim2 = AnimationUtils.LoadAnimation(this, Resource.Animation.hitGlow);
            Glow.Visibility = ViewStates.Visible;
            anim2.StartOffset = 500;
            anim2.AnimationEnd += delegate
            {
            };
            Glow.StartAnimation(anim2);
            anim2.AnimationEnd += delegate
            {
                Glow.Visibility = ViewStates.Invisible;
            };
        }
        /// <summary>
        /// Fades the result image in over 3000 ms. Both button layouts share one default-length
        /// fade, so they appear together.
        /// </summary>
        private void FadeInResult()
        {
            ImageView imgResult = FindViewById<ImageView>(Resource.Id.imgResult);
            Animation fade = AnimationUtils.LoadAnimation(this, Resource.Animation.abc_fade_in);
            fade.Duration = 3000;
            LinearLayout btnLayout = FindViewById<LinearLayout>(Resource.Id.layButtons);
            LinearLayout btnLay2 = FindViewById<LinearLayout>(Resource.Id.bonusLayout);
            Animation fade2 = AnimationUtils.LoadAnimation(this, Resource.Animation.abc_fade_in);
            imgResult.StartAnimation(fade);
            btnLayout.StartAnimation(fade2);
            btnLay2.StartAnimation(fade2);
        }
        /// <summary>
        /// Loads an interstitial once per instance; an existing ad skips the request. The
        /// listener's AdLoaded event stores the ad in _adInterstitial for ShowInterstitial.
        /// </summary>
        private void CallInterstitial() //Called from OnCreate()
        {
            if (_adInterstitial != null) { return; }
            var adRequest = new Android.Gms.Ads.AdRequest.Builder().Build();
            string strAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
            // The test-mode flag swaps in a test ad unit id.
            if (MainActivity.testModeAds) { strAdUnitId = "ca-app-pub-3940256099942544/1033173712"; }
            Android.Gms.Ads.Hack.InterstitialAd.Load(this, strAdUnitId, adRequest, interstitialListener);
            interstitialListener.AdLoaded += () =>
            {
                _adInterstitial = interstitialListener.adInterstitial;
            };
        }
        /// <summary>
        /// Continues to the menu when leaving is true, or to ShowResult when it is false. With ads
        /// removed, with no ad loaded, or when showing throws, it continues at once. Otherwise it
        /// shows the ad, and the ad's AdClosed callback continues, so the result appears only after
        /// the ad is dismissed.
        /// </summary>
        public void ShowInterstitial(bool leaving) //Called on leaving screen, pointing to MainActivity
        {
            if (MainActivity.boolRemoveAds)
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
            else
            {
                try
                {
                    if (_adInterstitial != null)
                    {
                        Ads.FSCallback fsCallback = new Ads.FSCallback();
                        // The callback is attached before Show so that the close event cannot be
                        // missed.
                        _adInterstitial.FullScreenContentCallback = fsCallback;
                        fsCallback.AdClosed += () =>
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
        /// <summary>
        /// Hides the bonus panel and its button, then requests a rewarded ad. The panel reappears
        /// with its offer text only when the ad has loaded. After a reward has been paid, it does
        /// nothing, so no second bonus can be offered.
        /// </summary>
        private void CallRewarded() //Called from OnCreate()
        {
            if (!boolRewardGiven)
            {
                LinearLayout lloRewarded = FindViewById<LinearLayout>(Resource.Id.bonusLayout);
                lloRewarded.Visibility = ViewStates.Gone;
                TextView tvRewarded = FindViewById<TextView>(Resource.Id.textBonus);
                tvRewarded.Text = "Loading...";
                ImageView imgRewarded = FindViewById<ImageView>(Resource.Id.btnWebsite);
                imgRewarded.Visibility = ViewStates.Gone;

                // The old ad is discarded before the reload, so ShowRewarded cannot reuse a shown
                // ad.
                _rewardedAd = null;
                boolRewardGiven = false;

                try
                {
                    string strAdUnitId = "YOUR_REWARDED_AD_UNIT_ID";
                    if (MainActivity.testModeAds) { strAdUnitId = "ca-app-pub-3940256099942544/5224354917"; }//TEST MODE ADD
                    var adRequest = new Android.Gms.Ads.AdRequest.Builder().Build();

                    // A new listener each time means the previous one's AdLoaded handler is not
                    // called again by this load.
                    rewardedVidListener = new MainPage.Ads.RewardedVidListenerCustom();
                    Android.Gms.Ads.Hack.RewardedAd.Load(this, strAdUnitId, adRequest, rewardedVidListener);
                    rewardedVidListener.AdLoaded += () =>
                    {
                        _rewardedAd = rewardedVidListener.adRewarded;

                        lloRewarded.Visibility = ViewStates.Visible;
                        tvRewarded.Text = "Double your total points";
                        imgRewarded.Visibility = ViewStates.Visible;
                    };
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// Plays the loaded rewarded ad. The reward event calls OnRewarded, and closing the ad
        /// clears it and requests a new one. With no ad loaded, it starts a new load and tells the
        /// player to try later.
        /// </summary>
        private void ShowRewarded()
        {
            try
            {
                if (_rewardedAd != null)
                {
                    MainPage.Ads.RewardedVideoRewardListener rewardListener = new MainPage.Ads.RewardedVideoRewardListener();
                    rewardListener.OnRewarded += () =>
                    {
                        OnRewarded();
                    };
                    Ads.FSCallback fsCallback = new Ads.FSCallback();
                    _rewardedAd.FullScreenContentCallback = fsCallback;
                    // Runs whether or not a reward was earned. After a payout, CallRewarded
                    // returns early because boolRewardGiven is set.
                    fsCallback.AdClosed += () =>
                    {
                        _rewardedAd = null;
                        CallRewarded();
                    };
                    _rewardedAd.Show(this, rewardListener);
                }
                else
                {
                    CallRewarded();
                    Toast.MakeText(this, "Error playing video, try again later.", ToastLength.Long).Show();
                }
            }
            catch
            {
                Toast.MakeText(this, "Error playing video, try again later.", ToastLength.Long).Show();
            }

        }
        /// <summary>
        /// Pays intFinalPoints a second time, replaces the offer with a confirmation, hides the
        /// bonus button, and sets boolRewardGiven so the offer stays closed for the rest of the
        /// game.
        /// </summary>
        public void OnRewarded()
        {
            Toast.MakeText(this, intFinalPoints.ToString() + " Bonus Points awarded!", ToastLength.Long).Show();
            LinearLayout lloRewarded = FindViewById<LinearLayout>(Resource.Id.bonusLayout);
            TextView tvRewarded = FindViewById<TextView>(Resource.Id.textBonus);
            tvRewarded.Text = intFinalPoints.ToString() + " Bonus Points awarded!";
            ImageView imgRewarded = FindViewById<ImageView>(Resource.Id.btnWebsite);
            imgRewarded.Visibility = ViewStates.Gone;
            MainActivity.UpdatePoints(intFinalPoints);
            PlaySound(FXReward, 1, 0);
            _rewardedAd = null;
            boolRewardGiven = true;
        }

        /// <summary>
        /// Turns the score into points, fills the breakdown, shows the results panel, saves the
        /// score, and records the total for the rewarded bonus. For example, a score of 10 gives 50
        /// + 500 + 600 = 1150, which Abundance doubles to 2300. A perfect 20 gives 50 + 1000 + 1600
        /// + 500 = 3150 before the multiplier.
        /// </summary>
        private void ShowResult()
        {
            TextView tvRound1 = FindViewById<TextView>(Resource.Id.tvOption1);
            TextView tvRound5 = FindViewById<TextView>(Resource.Id.tvOption5);
            TextView tvRound10 = FindViewById<TextView>(Resource.Id.tvOption10);
            TextView tvRound20 = FindViewById<TextView>(Resource.Id.tvOption20);
            TextView tvFinal = FindViewById<TextView>(Resource.Id.textFinal);
            TextView tvMultiplier = FindViewById<TextView>(Resource.Id.tvMultiplier);
            TextView tvScore = FindViewById<TextView>(Resource.Id.textScore2);
            // Input stays off on the results screen, which also makes the back key do nothing
            // there.
            boolButtonsEnabled = false;
            bool boolFull = false;
            tvScore.Text = "FINAL SCORE:  " + intScore.ToString();
            // The flat 50 is paid even with a score of 0; a score of 3 totals 50 + 150 = 200.
            int intTotal = 50 + (50 * intScore);//each answer is worth 50
            tvRound1.Text = "+50";
            tvRound10.Text = "+" + (50 * intScore).ToString();
            // Only points past the fourth earn the extra 100 each, so a score of 4 adds nothing
            // here. The +bonus label is left unchanged in that case.
            if (intScore > 4)//Bonus given for each point over first 4
            {
                boolFull = true;
                tvRound5.Text = "+" + ((intScore - 4) * 100).ToString();
                intTotal = intTotal + ((intScore - 4) * 100);
            }
            if (intScore == 20)//Bonus for perfect
            {
                tvRound20.Text = "+500";
                intTotal = intTotal + 500;
            }
            if (boolDoubleUp)
            {
                tvMultiplier.Text = "2x";
                intTotal = intTotal * 2;
            }
            else
            {
                tvMultiplier.Text = MainActivity.dblMultiplier.ToString() + "x";
                // The cast truncates: 1150 at 1.25x gives 1437.5, stored as 1437.
                intTotal = (int)(intTotal * MainActivity.dblMultiplier);
            }
            tvFinal.Text = intTotal.ToString();
            RelativeLayout lloResults = FindViewById<RelativeLayout>(Resource.Id.resultsLayout);
            lloResults.Visibility = ViewStates.Visible;
            FadeInResult();
            PlaySound(FXReward, 1, 0);
            // The total is saved here, before any rewarded bonus. OnRewarded later adds
            // intFinalPoints on its own.
            MainActivity.UpdatePoints(intTotal);
            SaveScoreData(intScore, intTotal);
            intFinalPoints = intTotal;

            //CHALLENGES UPDATE
            MainActivity.CheckChallenges(boolFull, DateTime.Now);
        }
        /// <summary>
        /// Writes to the "Scores" preferences file. The top score is written only when it beats the
        /// stored value; the total and history are updated only while online.
        /// </summary>
        public static void SaveScoreData(int score, int points)
        {
            // The read and the edit use the same preferences file. Values read through pref are
            // those from before this edit, and Commit writes them all at once.
            ISharedPreferences pref = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            if (score > pref.GetInt("TopScoreVoyance", 0))
            {
                editor.PutInt("TopScoreVoyance", score);
            }
            if (MainActivity.boolOnline)
            {
                editor.PutInt("TotalPointsVoyance", pref.GetInt("TotalPointsVoyance", 0) + points);
                // Appends an entry tagged VO. The first entry after a 2300-point game gives
                // "History: ~VO2300", because PointsHistory falls back to its default prefix.
                editor.PutString("PointsHistory", PointsHistory() + "~VO" + points.ToString());
            }
            editor.Commit();
        }
        /// <summary>
        /// Reads the stored points history, or the default prefix when nothing is stored yet.
        /// </summary>
        private static string PointsHistory()
        {
            ISharedPreferences pref = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            return pref.GetString("PointsHistory", "History: ");
        }
        /// <summary>
        /// Shows an error dialog and awards 100 points as soon as it appears, whichever button is
        /// chosen. Report goes to sendErrorMessage; Close returns to the menu.
        /// </summary>
        private void exceptionCatcher(Exception e, int intErrorMethod)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.MyDialogTheme);
            alert.SetTitle("Whoops!");
            alert.SetMessage("Unfortunately a problem occurred and this game needs to close." + System.Environment.NewLine + System.Environment.NewLine +
                "You have been awarded 100 points as compensation. Please help us prevent future problems by reporting this error!");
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
            MainActivity.UpdatePoints(100);
        }
        /// <summary>
        /// Builds an email intent with a subject, a prompt for the player, the exception text and
        /// the app version. It hands the intent to the system and then returns to the main menu.
        /// </summary>
        private void sendErrorMessage(Exception e, int intErrorMethod)
        {
            var email = new Intent(Android.Content.Intent.ActionSend);

            email.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { "support@games-studio.example" });
            email.PutExtra(Android.Content.Intent.ExtraSubject, "PMG Error Report");
            string messageBody = "Error report for \'Psychic Mini Games\' on Android. v " + MainActivity.strCurrentVersion + System.Environment.NewLine + System.Environment.NewLine;
            messageBody = messageBody + "Thank you for helping us improve. Please take a moment to tell us what you were doing in the app when the problem occurred." + System.Environment.NewLine + System.Environment.NewLine;
            messageBody = messageBody + "When the problem occurred I was: " + System.Environment.NewLine + System.Environment.NewLine;
            messageBody = messageBody + "The error generated was: " + e.ToString() + ": " + "(1." + intErrorMethod.ToString() + "in V." + MainActivity.strCurrentVersion;
            email.PutExtra(Android.Content.Intent.ExtraText, messageBody);
            // The message/rfc822 type asks Android to offer email apps for the send.
            email.SetType("message/rfc822");
            StartActivity(email);
            ExitToMainMenu();
        }
    }
}
