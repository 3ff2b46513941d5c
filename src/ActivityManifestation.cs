/*
 * Runs one 20-round guessing game: the player taps one of six headwear portraits, and a random
 * item is revealed to judge the pick. OnCreate sets up music, sound samples, views and ads, and
 * Delegations wires every tap. Each pick goes through CheckAnswer, then ResetRounds, which either
 * reopens the buttons or, after the 20th round, shows an interstitial before ShowResult totals,
 * grants and saves the points. Three charms change the round: Time-Turner replays a missed round,
 * Guidance narrows the choice to two, and Abundance sets a 2x final multiplier. Each charm uses a
 * charm count shared through MainActivity and offers a purchase when the count is zero. A rewarded
 * ad on the result board can grant the final points a second time.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Views.Animations;
using Android.Media;
using Android_PsychicMiniGames.Ads;
using Android.Gms.Ads;
using System.Threading.Tasks;
using MainPage.Ads;
using Android.Gms.Ads.Interstitial;
using Android.Gms.Ads.Rewarded;
using static Android_PsychicMiniGames.MainActivity;

namespace Android_PsychicMiniGames
{
    [Activity(Label = "ActivityManifestation", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivityManifestation : Activity

    {
        /// <summary>
        /// intScore counts correct picks this game, from 0 to 20. intAnswer holds the revealed
        /// item, from 1 to 6, using the same numbering as the CheckAnswer arguments and the
        /// SetImage mapping.
        /// </summary>
        private int intScore, intAnswer;
        System.Random r = new System.Random();
        /// <summary>
        /// intRounds starts at 1 and only ResetRounds and the Time-Turner change it; reaching 21
        /// ends the game. The split cards are the two items a Guidance split leaves active: card 1
        /// is in 1–3 and card 2 is in 4–6.
        /// </summary>
        private int intRounds = 1, intSplitCard1, intSplitCard2;
        /// <summary>
        /// boolButtonsEnabled gates both CheckAnswer and the back key. bool5050 marks a split armed
        /// for the next pick. boolDoubleUp is read only by ShowResult. The two last-round flags
        /// decide whether the Time-Turner may rewind and whether it re-arms a split.
        /// </summary>
        private bool boolButtonsEnabled, boolLastRoundWasHit, bool5050, boolDoubleUp, boolLastRoundWasSplit;

        /// <summary>
        /// Set only from the load listener's AdLoaded callback. While it is null, ShowInterstitial
        /// skips the ad and continues the game directly.
        /// </summary>
        private InterstitialAd _adInterstitial;
        private RewardedAd _rewardedAd;
        /// <summary>
        /// CallRewarded replaces this listener with a new instance before each load, so each load
        /// reports through its own listener.
        /// </summary>
        RewardedVidListenerCustom rewardedVidListener = new RewardedVidListenerCustom();
        AdlistenerCustom interstitialListener = new AdlistenerCustom();

        /// <summary>
        /// Static, so a replayed instance releases the previous pool in OnCreate before building
        /// its own. When sound is off no pool is built here, so PlaySound and PlayHit check
        /// boolSoundOn and swallow any error.
        /// </summary>
        public static SoundPool _soundPool;
        /// <summary>
        /// Sample IDs returned by SoundPool.Load. They stay 0 when sound is off, because only the
        /// sound-on branch of OnCreate assigns them.
        /// </summary>
        private int FXHitLow, FXHitMid, FXHitHigh, FXReward, FXPowerup;

        /// <summary>
        /// ShowResult sets intFinalPoints to the points granted for the game, and OnRewarded grants
        /// that same amount again. Once a bonus is granted, boolRewardGiven stops CallRewarded from
        /// offering another one.
        /// </summary>
        private int intFinalPoints;
        private bool boolRewardGiven;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RequestWindowFeature(WindowFeatures.NoTitle); // Hiding Title bar of this activity screen
            // boolRestarted becomes true only through the Replay button. In that case the existing
            // shared player is reused and not started again, so the music carries on without a
            // break across replays.
            if (boolRestarted == false)
            {
                mediaBackgroundMusic = MediaPlayer.Create(this, Resource.Raw.SunlitKeys);
            }
            mediaBackgroundMusic.Looping = true;
            if (boolMusicOn == true && boolRestarted == false)
            {
                mediaBackgroundMusic.Start();
            }

            if (boolSoundOn == true)
            {
                // Frees the samples of any earlier instance's pool before the static field is
                // overwritten.
                _soundPool?.Release();
                // Allows up to 10 simultaneous streams on the music stream; the last argument is
                // the sample-rate quality.
                _soundPool = new SoundPool(10, Stream.Music, 0);
                FXHitLow = _soundPool.Load(this, Resource.Raw.hitlow, 1);
                FXHitMid = _soundPool.Load(this, Resource.Raw.hitmid, 1);
                FXHitHigh = _soundPool.Load(this, Resource.Raw.hithigh, 1);
                FXReward = _soundPool.Load(this, Resource.Raw.reward, 1);
                FXPowerup = _soundPool.Load(this, Resource.Raw.powerup, 1);
                // Load only starts loading; the entry sound plays once its sample is ready.
                _soundPool.LoadComplete += (sender, e) => { if (e.SampleId == FXReward) PlaySound(FXReward, 1, 0); };
            }

            // Animation for new screen to fade in
            OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);

            // Forcing this screen to stay ON no matter what
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);

            // Calling in the xml layout for this screen
            SetContentView(Resource.Layout.Layout_Manifestation);

            // SetContentView has to run before these calls, because each one looks up views.
            // Delegations hides the sparkle and the active-charm markers before
            // AnimationFirstEntry fades the buttons in and opens answering.
            Delegations();
            StarAnimation();
            SmokeAnimation();
            AnimationFirstEntry();
            // Preloads the interstitial now, so it is ready when the game ends or the player
            // forfeits.
            CallInterstitial();

            // Hides the bonus row and starts loading a rewarded ad; the row reappears only once
            // the ad has loaded.
            CallRewarded();
        }

        private void Delegations()
        {
            ImageView imageBack = FindViewById<ImageView>(Resource.Id.image_Back);
            ImageView imageHat = FindViewById<ImageView>(Resource.Id.image_hb1);
            ImageView imageTurban = FindViewById<ImageView>(Resource.Id.image_hb2);
            ImageView imageHijab = FindViewById<ImageView>(Resource.Id.image_hb3);
            ImageView imageCap = FindViewById<ImageView>(Resource.Id.image_hb4);
            ImageView imageFez = FindViewById<ImageView>(Resource.Id.image_hb5);
            ImageView imageSalwar = FindViewById<ImageView>(Resource.Id.image_hb6);
            ImageView imageSparkle = FindViewById<ImageView>(Resource.Id.image_Sparkle);
            // Stays hidden until SparkleAnimation shows it after a hit.
            imageSparkle.Visibility = ViewStates.Invisible;

            // Routes through OnBackPressed, so the forfeit prompt appears only while answering is
            // open.
            imageBack.Click += (object sender, EventArgs e) => { OnBackPressed(); }; // Return to main menu

            // The numbers 1–6 match SetImage and the split ranges: hb1 to hb3 are 1–3 (split card
            // 1) and hb4 to hb6 are 4–6 (split card 2).
            imageHat.Click += (object sender, EventArgs e) => { CheckAnswer(1); }; // Select hat
            imageTurban.Click += (object sender, EventArgs e) => { CheckAnswer(2); }; // Select turban
            imageHijab.Click += (object sender, EventArgs e) => { CheckAnswer(3); }; // Select hijab
            imageCap.Click += (object sender, EventArgs e) => { CheckAnswer(4); }; // Select cap
            imageFez.Click += (object sender, EventArgs e) => { CheckAnswer(5); }; // Select fez
            imageSalwar.Click += (object sender, EventArgs e) => { CheckAnswer(6); }; // Select shalwar

            Button btnReturn = FindViewById<Button>(Resource.Id.btn_Exit);
            Button btnReplay = FindViewById<Button>(Resource.Id.btn_Replay);
            btnReturn.Click += delegate { ExitToMainMenu(); };

            // Replay starts a fresh instance of this activity, which resets every instance field
            // (score, round, charm flags), and then finishes this one.
            btnReplay.Click += delegate
            {
                // Tells the new instance's OnCreate to keep the current background music instead
                // of creating and starting a player.
                boolRestarted = true;
                _adInterstitial = null;
                _rewardedAd = null;
                Intent intent = new Intent(this, typeof(ActivityManifestation));
                intent.SetFlags(ActivityFlags.NewTask);
                StartActivity(intent);
                this.Finish();
            };

            // Fonts
            Typeface fontAR = Typeface.CreateFromAsset(Assets, "ARJULIAN.TTF");
            Typeface fontCubano = Typeface.CreateFromAsset(Assets, "Cubano-Regular.otf");
            SetFont(fontCubano, Resource.Id.textRounds);
            SetFont(fontCubano, Resource.Id.textScore);
            SetFont(fontCubano, Resource.Id.textPointsLeft);
            SetFont(fontAR, Resource.Id.textManifestation);
            SetFont(fontCubano, Resource.Id.textPointsFinal);
            SetFont(fontCubano, Resource.Id.textTotalScore);
            SetFont(fontCubano, Resource.Id.textTotalPoints);
            SetFont(fontCubano, Resource.Id.textFinalMultiplier);
            //End Fonts

            // Start charms
            ImageView imageTimeTurner = FindViewById<ImageView>(Resource.Id.image_TimeTurner);
            ImageView imageGuidanceCharm = FindViewById<ImageView>(Resource.Id.image_GuidanceCharm);
            ImageView imageAbundanceCharm = FindViewById<ImageView>(Resource.Id.image_AbundanceCharm);
            // Each charm handler is async, because the purchase path first awaits the price before
            // it shows its dialog.
            imageTimeTurner.Click += async (object sender, EventArgs e) => { await TimeTurnerAsync(); };
            imageGuidanceCharm.Click += async (object sender, EventArgs e) => { await FiftyFiftyAsync(); };
            imageAbundanceCharm.Click += async (object sender, EventArgs e) => { await DoubleUpAsync(); };

            ImageView RewardBonus = FindViewById<ImageView>(Resource.Id.image_AddBonus);
            ImageView imageTTActive = FindViewById<ImageView>(Resource.Id.image_TTActive);
            ImageView imageGCActive = FindViewById<ImageView>(Resource.Id.image_GCActive);
            ImageView imageACActive = FindViewById<ImageView>(Resource.Id.image_ACActive);

            // This image is made visible only after a rewarded ad has loaded, so a tap normally
            // finds an ad ready.
            RewardBonus.Click += (object sender, EventArgs e) => { ShowRewarded(); };

            //set opacity to 0%
            imageTTActive.Visibility = ViewStates.Invisible;
            imageGCActive.Visibility = ViewStates.Invisible;
            imageACActive.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Plays the sample at equal left and right volume, with priority 1 and normal rate. loop 0
        /// plays once. Failures are swallowed, so a missing pool or sample only silences the sound.
        /// </summary>
        private void PlaySound(int soundId, float volume, int loop)
        {
            try
            {
                if (boolSoundOn == true)
                {
                    _soundPool.Play(soundId, volume, volume, 1, loop, 1f);
                }
            }
            catch { }
        }
        /// <summary>
        /// Next(1, 4) returns 1, 2 or 3, so one of the three hit pitches is picked with equal odds.
        /// A new Random is created on each call.
        /// </summary>
        private void PlayHit()
        {
            try

            {
                if (boolSoundOn == true)
                {
                    int sound = 0;
                    System.Random rndPlayLowHigh = new System.Random();
                    int intPlayLowHigh = rndPlayLowHigh.Next(1, 4);

                    if (intPlayLowHigh == 1) { sound = FXHitLow; }
                    if (intPlayLowHigh == 2) { sound = FXHitMid; }
                    if (intPlayLowHigh == 3) { sound = FXHitHigh; }

                    _soundPool.Play(sound, 1, 1, 1, 0, 1f);
                }
            }
            catch { }

        }

        /// <summary>
        /// Applies the typeface to the TextView with resource ID i; the caller must pass an ID that
        /// exists in the current layout.
        /// </summary>
        private void SetFont(Typeface tf, int i)
        {
            TextView textView = FindViewById<TextView>(i);
            textView.Typeface = tf;
        }

        /// <summary>
        /// Never calls the base method, so the back key never closes this screen directly. It does
        /// nothing during a reveal or on the result board, where boolButtonsEnabled is false, and
        /// otherwise asks through ExitPrompt.
        /// </summary>
        public override void OnBackPressed()
        {
            if (boolButtonsEnabled == true)
            {
                ExitPrompt();
            }

        }

        /// <summary>
        /// Vibrates for the given number of milliseconds only when vibration is enabled in
        /// MainActivity; any failure to get or use the vibrator is ignored.
        /// </summary>
        private void Vibrate(long lenInMilliseconds)
        {
            if (MainActivity.boolVibrationOn == true)
            {
                try
                {
                    Vibrator vibrator = (Vibrator)ApplicationContext.GetSystemService(Context.VibratorService);
                    vibrator.Vibrate(lenInMilliseconds);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Handles one pick. It closes answering, then judges the pick: by a coin flip when a split
        /// is armed, otherwise against a random item. It reveals the item, plays the hit effects on
        /// success, waits, and calls ResetRounds to move on.
        /// </summary>
        private async void CheckAnswer(int choice)
        {
            if (boolButtonsEnabled == true)
            {
                // Cleared at once, so taps during the reveal delay are ignored; FadeButtonsIn sets
                // it again for the next round.
                boolButtonsEnabled = false;
                FadeButtonsOut();

                // The split is used up by this pick, whatever the outcome.
                if (bool5050 == true)
                {
                    bool5050 = false;

                    System.Random rndChoice5050 = new System.Random();
                    // Next(0, 2) returns 0 or 1. On 0 the pick counts as a hit, whichever of the
                    // two remaining items was chosen.
                    int intChoice = rndChoice5050.Next(0, 2);

                    if (intChoice == 0)
                    {
                        // The revealed item is set to the pick itself, so the image shown matches
                        // the player's choice.
                        intAnswer = choice;
                        SetImage();
                        ImageFadeIn(Resource.Id.image_Target, 0);
                        intScore++;
                        SparkleAnimation(false);
                        PlayHit();
                        RearGlowAnimation();
                        Vibrate(500);
                        boolLastRoundWasHit = true;
                        boolLastRoundWasSplit = false;

                        // Remove active powerup
                        ImageFadeOut(Resource.Id.image_GCActive, 0);

                        // A hit waits 1500 ms against 500 ms for a miss, which leaves time for the
                        // sparkle, glow and vibration before the round moves on.
                        await Task.Delay(1500);
                        ResetRounds();

                    }
                    else
                    {
                        // On a miss the other split card is revealed. Example: with cards 2 and 5
                        // and a pick of 2, intAnswer starts as 2, equals the choice, and becomes
                        // 5, so the fez is shown.
                        intAnswer = intSplitCard1;
                        if (choice == intSplitCard1) { intAnswer = intSplitCard2; }
                        SetImage();
                        ImageFadeIn(Resource.Id.image_Target, 0);

                        // Remove active powerup
                        ImageFadeOut(Resource.Id.image_GCActive, 0);

                        await Task.Delay(500);
                        // Set after the reveal, so a Time-Turner used on the missed round sees the
                        // split and re-arms one.
                        boolLastRoundWasSplit = true;
                        boolLastRoundWasHit = false;

                        ResetRounds();
                    }
                }

                else
                {
                    // Next(1, 7) returns 1 to 6, so without charms each pick has a one-in-six
                    // chance of a hit.
                    intAnswer = r.Next(1, 7);
                    SetImage();
                    ImageFadeIn(Resource.Id.image_Target, 0);

                    if (choice == intAnswer)
                    {
                        intScore++;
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

                // Runs after the awaited delay. ResetRounds is async void and is not awaited, so
                // the label updates while the round transition is still under way.
                TextView tvScore = FindViewById<TextView>(Resource.Id.textScore);
                tvScore.Text = "Score: " + intScore.ToString();
            }

        }

        /// <summary>
        /// Fades the revealed item out and waits 500 ms, clears the Time-Turner marker, then
        /// advances the round. It either reopens the buttons or ends the game.
        /// </summary>
        private async void ResetRounds()
        {
            ImageFadeOut(Resource.Id.image_Target, 500);
            await Task.Delay(500);

            ImageView imageTTActive = FindViewById<ImageView>(Resource.Id.image_TTActive);
            // Only a visible marker is faded. ImageFadeOut hides the view at once, so this check
            // sees later states correctly.
            if (imageTTActive.Visibility == ViewStates.Visible)
            {
                ImageFadeOut(Resource.Id.image_TTActive, 500);
            }

            intRounds++;

            // Example: after the 20th pick intRounds becomes 21, the label is not updated, and the
            // game ends.
            if (intRounds < 21)
            {
                TextView tvRounds = FindViewById<TextView>(Resource.Id.textRounds);
                tvRounds.Text = "Round " + intRounds.ToString() + " of 20";
                FadeButtonsIn();
            }
            else
            {
                // Passes leaving = false, so once any ad is closed or skipped the result board is
                // shown.
                ShowInterstitial(false);
            }
        }

        /// <summary>
        /// Pauses the shared background music when music is on; errors from the player are ignored.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            try
            {
                if (boolMusicOn == true)
                {
                    mediaBackgroundMusic.Pause();
                }
            }
            catch
            {                
            }            
        }

        /// <summary>
        /// Also runs right after OnCreate, so Start is called on a player that OnCreate may already
        /// have started. Errors are ignored.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                if (boolMusicOn == true)
                {
                    mediaBackgroundMusic.Start();
                }
            }
            catch
            {
            }
            
        }

        /// <summary>
        /// Maps intAnswer 1–6 to its portrait. Any other value leaves the resource ID at 0.
        /// </summary>
        private void SetImage()
        {
            ImageView imageTarget = FindViewById<ImageView>(Resource.Id.image_Target);
            int imageResource = 0;
            if (intAnswer == 1) { imageResource = Resource.Mipmap.IP_Hat_Black; }
            if (intAnswer == 2) { imageResource = Resource.Mipmap.IP_Turban; }
            if (intAnswer == 3) { imageResource = Resource.Mipmap.IP_Hijab; }
            if (intAnswer == 4) { imageResource = Resource.Mipmap.IP_Cap; }
            if (intAnswer == 5) { imageResource = Resource.Mipmap.IP_Fez; }
            if (intAnswer == 6) { imageResource = Resource.Mipmap.IP_Shalwar; }

            imageTarget.SetImageResource(imageResource);
        }

        /// <summary>
        /// Shows a plain message dialog whose only button closes it.
        /// </summary>
        private void ShowPopup(string title, string thingToDisplay)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyTheme_Splash);
            builder.SetTitle(title);
            builder.SetMessage(thingToDisplay);
            builder.SetNegativeButton("Close", (senderAlert, args) =>
            {
            });

            Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// With no Time-Turners left, offers a purchase when online, or a connection message when
        /// offline. Otherwise it rewinds the round counter so a missed round is played again, and
        /// spends one charm.
        /// </summary>
        private async Task TimeTurnerAsync()
        {
            if (intCharms[0] == 0)
            {
                if (boolOnline == true)
                {
                    RiceRace.Billing Billing = new RiceRace.Billing();
                    // The price is awaited before the dialog is built, so the message can quote
                    // it.
                    string strPrice = await Billing.PurchaseGetPrice("pmg_single_charm");

                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyTheme_Splash);
                    builder.SetTitle("Acquire Charm");
                    builder.SetMessage("You are out of Time-Turner charms. Would you like to purchase one for " + strPrice + "?");
                    builder.SetPositiveButton("Confirm", async (senderAlert, args) =>
                    {
                        // Every charm type buys the same product ID. Only a true result grants a
                        // charm; a false result does nothing.
                        bool buy = await Billing.PurchaseItemAsync("pmg_single_charm", true);

                        if (buy == true)
                        {
                            // The count lives in MainActivity's shared array. SaveCharms persists
                            // it, and CheckCharmCount re-enables the charm images so the new charm
                            // can be used at once.
                            intCharms[0]++;
                            SaveCharms();
                            CheckCharmCount();
                            ShowPopup("Success", "You have 1 Time-Turner ready for use!");
                        }
                    });
                    builder.SetNegativeButton("Cancel", (senderAlert, args) =>
                    {
                    });

                    Dialog dialog = builder.Create();
                    dialog.Show();
                }
                else
                {
                    ShowPopup("Internet Required", "Please check your connection settings and try again.");
                }

            }

            else if ((intRounds > 1) && (boolLastRoundWasHit == false) && (bool5050 == false))
            {
                // Reached only when the player has charms, it is not the first round, the last
                // round was a miss and no split is armed. In any other case the tap does nothing
                // and no charm is spent.
                PlaySound(FXPowerup, 1, 0);

                ImageView imageTimeTurner = FindViewById<ImageView>(Resource.Id.image_TimeTurner);
                // Stays disabled until the next FadeButtonsIn calls CheckCharmCount.
                imageTimeTurner.Enabled = false;
                // Example: a miss in round 4 makes ResetRounds show round 5; this sets it back to
                // 4, so round 4 is replayed. The score is unchanged because the miss added
                // nothing.
                intRounds--;
                TextView tvRounds = FindViewById<TextView>(Resource.Id.textRounds);
                tvRounds.Text = "Round " + intRounds.ToString() + " of 20";

                // Show active powerup
                ImageFadeIn(Resource.Id.image_TTActive, 0);

                // If the missed round was a split, a new split with fresh cards is armed, so the
                // replayed round keeps its two-choice odds.
                if (boolLastRoundWasSplit == true)
                {
                    bool5050 = true;
                    System.Random rndChoice5050 = new System.Random();
                    intSplitCard1 = rndChoice5050.Next(1, 4);
                    intSplitCard2 = rndChoice5050.Next(4, 7);

                    //Hack button disable
                    ImageView imageHat = FindViewById<ImageView>(Resource.Id.image_hb1);
                    ImageView imageTurban = FindViewById<ImageView>(Resource.Id.image_hb2);
                    ImageView imageHijab = FindViewById<ImageView>(Resource.Id.image_hb3);
                    ImageView imageCap = FindViewById<ImageView>(Resource.Id.image_hb4);
                    ImageView imageFez = FindViewById<ImageView>(Resource.Id.image_hb5);
                    ImageView imageSalwar = FindViewById<ImageView>(Resource.Id.image_hb6);
                    // Every portrait outside the two split cards is dimmed to 0.2 alpha and
                    // disabled. FadeButtonsIn restores all six when the next round opens.
                    if (intSplitCard1 != 1) { imageHat.Enabled = false; imageHat.Alpha = 0.2f; }
                    if (intSplitCard1 != 2) { imageTurban.Enabled = false; imageTurban.Alpha = 0.2f; }
                    if (intSplitCard1 != 3) { imageHijab.Enabled = false; imageHijab.Alpha = 0.2f; }
                    if (intSplitCard2 != 4) { imageCap.Enabled = false; imageCap.Alpha = 0.2f; }
                    if (intSplitCard2 != 5) { imageFez.Enabled = false; imageFez.Alpha = 0.2f; }
                    if (intSplitCard2 != 6) { imageSalwar.Enabled = false; imageSalwar.Alpha = 0.2f; }
                    //End Hack Button disable
                }

                //Remove a time turner charm and update
                MainActivity.intCharms[0]--;
                SaveCharms();
            }
        }

        /// <summary>
        /// With no Guidance charms left, offers a purchase. Otherwise it arms a split for the next
        /// pick, leaving one portrait from each half of the row, and spends one charm.
        /// </summary>
        private async Task FiftyFiftyAsync()
        {
            if (intCharms[1] == 0)
            {
                if (boolOnline == true)
                {
                    RiceRace.Billing Billing = new RiceRace.Billing();
                    string strPrice = await Billing.PurchaseGetPrice("pmg_single_charm");

                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyTheme_Splash) ;
                    builder.SetTitle("Acquire Charm");
                    builder.SetMessage("You are out of Guidance charms. Would you like to purchase one for " + strPrice + "?");
                    builder.SetPositiveButton("Confirm", async (senderAlert, args) =>
                    {
                        bool buy = await Billing.PurchaseItemAsync("pmg_single_charm", true);

                        if (buy == true)
                        {
                            intCharms[1]++;
                            SaveCharms();
                            CheckCharmCount();
                            ShowPopup("Success", "You have 1 Guidance Charm ready for use!");
                        }
                    });
                    builder.SetNegativeButton("Cancel", (senderAlert, args) =>
                    {
                    });

                    Dialog dialog = builder.Create();
                    dialog.Show();
                }
                else
                {
                    ShowPopup("Internet Required", "Please check your connection settings and try again.");
                }

            }

            else if (bool5050 == false) // One split a round; a Time-Turner may have restored it already
            {
                //Remove FiftyFifty button functionalty, until next round
                ImageView imageFiftyFifty = FindViewById<ImageView>(Resource.Id.image_GuidanceCharm);
                // Stays disabled until the next FadeButtonsIn calls CheckCharmCount.
                imageFiftyFifty.Enabled = false;
                PlaySound(FXPowerup, 1, 0);
                bool5050 = true;

                ImageView imageTimeTurner = FindViewById<ImageView>(Resource.Id.image_TimeTurner);
                imageTimeTurner.Alpha = 0.5f;

                // Show active powerup
                ImageFadeIn(Resource.Id.image_GCActive, 0);

                System.Random rndChoice5050 = new System.Random();
                // Next(1, 4) gives 1–3 and Next(4, 7) gives 4–6, so one card comes from each half
                // of the row. Example: cards 2 and 6 leave only the turban and the shalwar
                // enabled.
                intSplitCard1 = rndChoice5050.Next(1, 4);
                intSplitCard2 = rndChoice5050.Next(4, 7);

                //Hack button disable
                ImageView imageHat = FindViewById<ImageView>(Resource.Id.image_hb1);
                ImageView imageTurban = FindViewById<ImageView>(Resource.Id.image_hb2);
                ImageView imageHijab = FindViewById<ImageView>(Resource.Id.image_hb3);
                ImageView imageCap = FindViewById<ImageView>(Resource.Id.image_hb4);
                ImageView imageFez = FindViewById<ImageView>(Resource.Id.image_hb5);
                ImageView imageSalwar = FindViewById<ImageView>(Resource.Id.image_hb6);
                if (intSplitCard1 != 1) { imageHat.Enabled = false; imageHat.Alpha = 0.2f; }
                if (intSplitCard1 != 2) { imageTurban.Enabled = false; imageTurban.Alpha = 0.2f; }
                if (intSplitCard1 != 3) { imageHijab.Enabled = false; imageHijab.Alpha = 0.2f; }
                if (intSplitCard2 != 4) { imageCap.Enabled = false; imageCap.Alpha = 0.2f; }
                if (intSplitCard2 != 5) { imageFez.Enabled = false; imageFez.Alpha = 0.2f; }
                if (intSplitCard2 != 6) { imageSalwar.Enabled = false; imageSalwar.Alpha = 0.2f; }
                //End Hack Button disable

                //Remove a fiftyfifty charm and update
                MainActivity.intCharms[1]--;
                SaveCharms();
            }
        }

        /// <summary>
        /// With no Abundance charms left, offers a purchase. Otherwise it sets the 2x final
        /// multiplier, shows its marker and spends one charm.
        /// </summary>
        private async Task DoubleUpAsync()
        {
            if (intCharms[2] == 0)
            {
                
                if (boolOnline == true)
                {
                    RiceRace.Billing Billing = new RiceRace.Billing();
                    string strPrice = await Billing.PurchaseGetPrice("pmg_single_charm");

                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyTheme_Splash);
                    builder.SetTitle("Acquire Charm");
                    builder.SetMessage("You are out of Abundance charms. Would you like to purchase one for " + strPrice + "?");
                    builder.SetPositiveButton("Confirm", async (senderAlert, args) =>
                    {
                        bool buy = await Billing.PurchaseItemAsync("pmg_single_charm", true);

                        if (buy == true)
                        {
                            intCharms[2]++;
                            SaveCharms();
                            CheckCharmCount();
                            ShowPopup("Success", "You have 1 Abundance Charm ready for use!");
                        }
                    });
                    builder.SetNegativeButton("Cancel", (senderAlert, args) =>
                    {
                    });

                    Dialog dialog = builder.Create();
                    dialog.Show();
                }
                else
                {
                    ShowPopup("Internet Required", "Please check your connection settings and try again.");
                }
            }

            else
            {
                //Remove DoubleUp button functionalty, until next round
                ImageView imageAbundanceCharm = FindViewById<ImageView>(Resource.Id.image_AbundanceCharm);
                imageAbundanceCharm.Enabled = false;
                // Read only by ShowResult, where 2x replaces MainActivity's multiplier instead of
                // stacking with it. Nothing in this instance clears it, so it applies to this
                // game's result.
                boolDoubleUp = true;

                // Show active powerup
                ImageFadeIn(Resource.Id.image_ACActive, 0);
                PlaySound(FXPowerup, 1, 0);
                MainActivity.intCharms[2]--;
                SaveCharms();

            }
        }

        /// <summary>
        /// Re-enables all three charm images without checking any counts. A tap on a charm with a
        /// zero count leads to the purchase prompt instead.
        /// </summary>
        private void CheckCharmCount()
        {
            ImageView imageTimeTurner = FindViewById<ImageView>(Resource.Id.image_TimeTurner);
            ImageView imageGuidanceCharm = FindViewById<ImageView>(Resource.Id.image_GuidanceCharm);
            ImageView imageAbundanceCharm = FindViewById<ImageView>(Resource.Id.image_AbundanceCharm);

            imageTimeTurner.Enabled = imageGuidanceCharm.Enabled = imageAbundanceCharm.Enabled = true;
        }

        /// <summary>
        /// Choosing Exit goes through ShowInterstitial(true), so an ad may show before leaving.
        /// ShowResult never runs on this path, so no points are granted or saved.
        /// </summary>
        private void ExitPrompt()
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyTheme_Splash);
            builder.SetTitle("Leave Game");
            builder.SetMessage("Are you sure you want to forfeit? All points for this game will be lost.");
            builder.SetPositiveButton("Exit", (senderAlert, args) =>
            {
                ShowInterstitial(true);
            });
            builder.SetNegativeButton("Cancel", (senderAlert, args) =>
            {
            });

            Dialog dialog = builder.Create();
            dialog.Show();
        }

        /// <summary>
        /// Stops the shared music when it is on, ignoring any player error. It then starts
        /// MainActivity with NewTask and finishes this activity.
        /// </summary>
        private void ExitToMainMenu()
        {
            if (MainActivity.boolMusicOn == true)
            {
                try { MainActivity.mediaBackgroundMusic.Stop(); } catch { }                
            }
            
            Intent intent = new Intent(this, typeof(MainActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }

        //Initial Entry Animation
        private void AnimationFirstEntry()
        {
            // Starts the planet rotation, fades in the portrait holders 250 ms later, and opens
            // the first round through FadeButtonsIn.
            this.GalaxyAnimation(Resource.Id.image_OuterSpace);
            this.ImageFadeIn(Resource.Id.manifestation_portraitholders, 250);
            this.FadeButtonsIn();
        }

        private void StarAnimation()
        {
            // The animation is started on the UI thread.
            RunOnUiThread(() =>
            {
                ImageView imageStars = FindViewById<ImageView>(Resource.Id.imageStars);
                var rotate = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_Rotate);
                rotate.RepeatMode = RepeatMode.Reverse;
                // A RepeatCount of -1 repeats the animation forever, and Reverse makes each pass
                // run back the other way.
                rotate.RepeatCount = -1;
                imageStars.StartAnimation(rotate);

                rotate.AnimationEnd += (sender, e) =>
                {

                };
            });
        }

        private void SmokeAnimation()
        {
            RunOnUiThread(() =>
            {
                ImageView imageSmoke = FindViewById<ImageView>(Resource.Id.image_RearSmoke);
                var rotate = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_Rotate2);
                rotate.RepeatMode = RepeatMode.Reverse;
                rotate.RepeatCount = -1;
                imageSmoke.StartAnimation(rotate);

                rotate.AnimationEnd += (sender, e) =>
                {

                };
            });
        }

        private void AnimationHit()
        {
        }

        //Rotate Planets
        private void GalaxyAnimation(int input)
        {
            // No repeat settings are made here, so the animation resource alone decides how long
            // it runs.
            ImageView imageGalaxy = FindViewById<ImageView>(input);
            var rotate = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_Rotate3);
            imageGalaxy.StartAnimation(rotate);
        }

        /// <summary>
        /// Fades a view from alpha 0 to 1 over 500 ms, starting after offset ms.
        /// </summary>
        private void ImageFadeIn(int view, int offset)
        {
            ImageView img = FindViewById<ImageView>(view);

            AlphaAnimation fadeImage = new AlphaAnimation(0, 1);
            fadeImage.Duration = 500;
            fadeImage.StartOffset = offset;
            // FillAfter keeps the final opacity after the animation ends.
            fadeImage.FillAfter = true;
            // Made visible before animating, so a view hidden earlier by ImageFadeOut shows again.
            img.Visibility = ViewStates.Visible;
            img.StartAnimation(fadeImage);
        }

        /// <summary>
        /// Fades a view out with the fade-out resource after delay ms.
        /// </summary>
        private void ImageFadeOut(int input, int delay)
        {
            ImageView img = FindViewById<ImageView>(input);

            Animation fadeImage = AnimationUtils.LoadAnimation(this, Resource.Animation.abc_fade_out);
            fadeImage.StartOffset = delay;
            // The view counts as Invisible as soon as this runs, which is the state ResetRounds
            // checks for the Time-Turner marker.
            img.Visibility = ViewStates.Invisible;
            img.StartAnimation(fadeImage);
        }

        /// <summary>
        /// Works like ImageFadeIn and ImageFadeOut, but for LinearLayouts: the visibility is set
        /// first and the fade resource is started after the given delay.
        /// </summary>
        private void LayoutFadeIn(int input, int delay)
        {
            LinearLayout Layout = FindViewById<LinearLayout>(input);

            Animation fadeImage = AnimationUtils.LoadAnimation(this, Resource.Animation.abc_fade_in);
            fadeImage.StartOffset = delay;
            Layout.Visibility = ViewStates.Visible;
            Layout.StartAnimation(fadeImage);
        }

        private void LayoutFadeOut(int input, int delay)
        {
            LinearLayout Layout = FindViewById<LinearLayout>(input);

            Animation fadeImage = AnimationUtils.LoadAnimation(this, Resource.Animation.abc_fade_out);
            fadeImage.StartOffset = delay;
            Layout.Visibility = ViewStates.Invisible;
            Layout.StartAnimation(fadeImage);
        }


        /// <summary>
        /// Reopens answering for a new round. It also restores the full opacity and enabled state
        /// that a split removed.
        /// </summary>
        private void FadeButtonsIn()
        {
            ImageView imageHat = FindViewById<ImageView>(Resource.Id.image_hb1);
            ImageView imageTurban = FindViewById<ImageView>(Resource.Id.image_hb2);
            ImageView imageHijab = FindViewById<ImageView>(Resource.Id.image_hb3);
            ImageView imageCap = FindViewById<ImageView>(Resource.Id.image_hb4);
            ImageView imageFez = FindViewById<ImageView>(Resource.Id.image_hb5);
            ImageView imageSalwar = FindViewById<ImageView>(Resource.Id.image_hb6);
            // Undoes the 0.2 alpha that a split sets, before the fade animations start.
            imageHat.Alpha = imageTurban.Alpha = imageHijab.Alpha = imageCap.Alpha = imageFez.Alpha = imageSalwar.Alpha = 1;
            imageHat.Enabled = imageTurban.Enabled = imageHijab.Enabled = imageCap.Enabled = imageFez.Enabled = imageSalwar.Enabled = true;
            this.ImageFadeIn(Resource.Id.image_hb1, 0);
            // The portraits are staggered 50 ms apart, from 0 to 250 ms. The selection frames
            // follow from 200 to 450 ms.
            this.ImageFadeIn(Resource.Id.image_hb2, 50);
            this.ImageFadeIn(Resource.Id.image_hb3, 100);
            this.ImageFadeIn(Resource.Id.image_hb4, 150);
            this.ImageFadeIn(Resource.Id.image_hb5, 200);
            this.ImageFadeIn(Resource.Id.image_hb6, 250);
            this.ImageFadeIn(Resource.Id.image_hbSelect1, 200);
            this.ImageFadeIn(Resource.Id.image_hbSelect2, 250);
            this.ImageFadeIn(Resource.Id.image_hbSelect3, 300);
            this.ImageFadeIn(Resource.Id.image_hbSelect4, 350);
            this.ImageFadeIn(Resource.Id.image_hbSelect5, 400);
            this.ImageFadeIn(Resource.Id.image_hbSelect6, 450);

            // Answering opens as soon as the animations have started, without waiting for them to
            // finish. The charm images are also re-enabled here for the new round.
            boolButtonsEnabled = true;
            CheckCharmCount();
        }
        /// <summary>
        /// Reverses FadeButtonsIn: the selection frames start fading at 0 ms and the portraits
        /// follow from 200 to 450 ms, each 50 ms apart.
        /// </summary>
        private void FadeButtonsOut()
        {
            this.ImageFadeOut(Resource.Id.image_hbSelect1, 0);
            this.ImageFadeOut(Resource.Id.image_hbSelect2, 50);
            this.ImageFadeOut(Resource.Id.image_hbSelect3, 100);
            this.ImageFadeOut(Resource.Id.image_hbSelect4, 150);
            this.ImageFadeOut(Resource.Id.image_hbSelect5, 200);
            this.ImageFadeOut(Resource.Id.image_hbSelect6, 250);
            this.ImageFadeOut(Resource.Id.image_hb1, 200);
            this.ImageFadeOut(Resource.Id.image_hb2, 250);
            this.ImageFadeOut(Resource.Id.image_hb3, 300);
            this.ImageFadeOut(Resource.Id.image_hb4, 350);
            this.ImageFadeOut(Resource.Id.image_hb5, 400);
            this.ImageFadeOut(Resource.Id.image_hb6, 450);
        }

        /// <summary>
        /// Shows the sparkle image and plays the long-fade animation after a 500 ms offset. The
        /// image is hidden again when the animation ends.
        /// </summary>
        private void SparkleAnimation(bool boolInitial)
        {
            ImageView Sparkle = FindViewById<ImageView>(Resource.Id.image_Sparkle);
            var anim = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_longFade);
            Sparkle.Visibility = ViewStates.Visible;
            anim.StartOffset = 500;
            Sparkle.StartAnimation(anim);
            anim.AnimationEnd += (sender, e) =>
            {
                Sparkle.Visibility = ViewStates.Invisible;
            };

        }

        /// <summary>
        /// Shows the rear glow, plays the window-fade animation after a 500 ms offset, and hides
        /// the glow again from the second AnimationEnd handler.
        /// </summary>
        private void RearGlowAnimation()
        {
            ImageView Glow = FindViewById<ImageView>(Resource.Id.image_RearGlow);
            var anim = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_windowFade);
            Glow.Visibility = ViewStates.Visible;
            anim.StartOffset = 500;
            anim.AnimationEnd += (sender, e) =>
            {

            };
            Glow.StartAnimation(anim);
            anim.AnimationEnd += (sender, e) =>
            {
                Glow.Visibility = ViewStates.Invisible;
            };

        }

        /// <summary>
        /// Fades in the result background over 3000 ms. Both result lists share one default-length
        /// fade-in animation.
        /// </summary>
        private void FadeInResult()
        {
            ImageView imageSubBg = FindViewById<ImageView>(Resource.Id.image_Manifestation_Result_4);
            Animation fadeImageSubBg = AnimationUtils.LoadAnimation(this, Resource.Animation.abc_fade_in);
            fadeImageSubBg.Duration = 3000;

            LinearLayout layoutChallengeList = FindViewById<LinearLayout>(Resource.Id.layoutChallenges);
            LinearLayout layoutBonusList = FindViewById<LinearLayout>(Resource.Id.layoutAdd2);
            Animation fadeImageResults = AnimationUtils.LoadAnimation(this, Resource.Animation.abc_fade_in);

            imageSubBg.StartAnimation(fadeImageSubBg);
            layoutChallengeList.StartAnimation(fadeImageResults);
            // The two layouts share the same Animation object, so they fade together.
            layoutBonusList.StartAnimation(fadeImageResults);
        }

        /// <summary>
        /// Returns at once if an ad is already loaded. Otherwise it starts an interstitial load,
        /// and the loaded ad is stored when the listener raises AdLoaded.
        /// </summary>
        private void CallInterstitial()
        {
            if(_adInterstitial != null)
            {                
                return;
            }
            
            AdRequest adRequest = new AdRequest.Builder().Build();
            // In test mode a different ad unit ID replaces this one.
            string adID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
            if (MainActivity.testModeAds == true)
            {
                adID = "ca-app-pub-3940256099942544/1033173712";
            }

            Android.Gms.Ads.Hack.InterstitialAd.Load(this, adID, adRequest, interstitialListener);
            interstitialListener.AdLoaded += () =>
            {
                _adInterstitial = interstitialListener.adInterstitial;
            };
        }

        /// <summary>
        /// Every path ends in exactly one of ExitToMainMenu or ShowResult: directly when ads are
        /// removed, when no ad is loaded or when showing throws, and otherwise only after the shown
        /// ad is closed.
        /// </summary>
        public void ShowInterstitial(bool leaving)
        {
            // When ads have been removed, the ad step is skipped entirely.
            if (boolRemoveAds == true)
            {
                if (leaving == true)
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

                        // The game continues only after the ad is closed, so the result board or
                        // the exit comes after the ad.
                        callback.AdClosed += () =>
                        {
                            if (leaving == true)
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
                        if (leaving == true)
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
                    if (leaving == true)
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
        /// Resets the bonus row to a hidden loading state, then loads a rewarded ad. The row and
        /// the bonus image appear once the ad loads.
        /// </summary>
        private void CallRewarded()
        {
            // After a bonus has been granted this does nothing, which leaves the row showing the
            // awarded text.
            if(boolRewardGiven == false)
            {
                LinearLayout layoutAdd = FindViewById<LinearLayout>(Resource.Id.layoutAdd2);
                layoutAdd.Visibility = ViewStates.Gone;
                TextView placeholder = FindViewById<TextView>(Resource.Id.textAdd2);
                placeholder.Text = "Loading...";
                ImageView ad = FindViewById<ImageView>(Resource.Id.image_AddBonus);
                ad.Visibility = ViewStates.Gone;

                _rewardedAd = null;
                boolRewardGiven = false;

                try
                {
                    string adID = "YOUR_REWARDED_AD_UNIT_ID";
                    if (MainActivity.testModeAds == true)
                    {
                        adID = "ca-app-pub-3940256099942544/5224354917";
                    }
                    AdRequest adRequest = new AdRequest.Builder().Build();
                    // A new listener is created for each load, so the handler below belongs to
                    // this load only.
                    rewardedVidListener = new RewardedVidListenerCustom();
                    Android.Gms.Ads.Hack.RewardedAd.Load(this, adID, adRequest, rewardedVidListener);
                    // On load the ad is kept and the offer is shown as a bonus that doubles the
                    // game's total points.
                    rewardedVidListener.AdLoaded += () =>
                    {
                        _rewardedAd = rewardedVidListener.adRewarded;
                        layoutAdd.Visibility = ViewStates.Visible;
                        placeholder.Text = "Double your total points";
                        ad.Visibility = ViewStates.Visible;
                    };
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Shows a loaded rewarded ad. The reward callback grants the bonus, and the close callback
        /// reloads. With no ad loaded, it starts a load and tells the player to try later.
        /// </summary>
        private void ShowRewarded()
        {
            try
            {
                if (_rewardedAd != null)
                {
                    RewardedVideoRewardListener vidListener = new RewardedVideoRewardListener();
                    // OnRewarded is called only when the ad's reward callback fires.
                    vidListener.OnRewarded += () =>
                    {
                       OnRewarded();
                    };


                    FSCallback callback = new FSCallback();
                    _rewardedAd.FullScreenContentCallback = callback;

                    // On close the ad is dropped and a reload begins. After a grant, CallRewarded
                    // returns early, so no new offer appears.
                    callback.AdClosed += () =>
                    {
                        _rewardedAd = null;
                        CallRewarded();
                    };
                    _rewardedAd.Show(this, vidListener);
                }
                else
                {
                    // Starts a fresh load, so a later tap may find an ad ready.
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
        /// Grants intFinalPoints a second time and marks the reward as given, so CallRewarded
        /// offers no more bonuses. Example: a game that granted 1100 points grants another 1100
        /// here.
        /// </summary>
        public void OnRewarded()
        {
            Toast.MakeText(this, intFinalPoints.ToString() + " Bonus Points awarded!", ToastLength.Long).Show();
            LinearLayout layoutAdd = FindViewById<LinearLayout>(Resource.Id.layoutAdd2);
            TextView placeholder = FindViewById<TextView>(Resource.Id.textAdd2);
            placeholder.Text = intFinalPoints.ToString() + " Bonus Points awarded!";
            ImageView ad = FindViewById<ImageView>(Resource.Id.image_AddBonus);
            ad.Visibility = ViewStates.Gone;

            MainActivity.UpdatePoints(intFinalPoints);
            PlaySound(FXReward, 1, 0);
            _rewardedAd = null;
            boolRewardGiven = true;
        }

        /// <summary>
        /// Totals the game's points and fills in the result board. It then grants and saves the
        /// points and checks challenges. It runs once per completed game, after any interstitial.
        /// </summary>
        private void ShowResult()
        {
            TextView tvPlusFifty = FindViewById<TextView>(Resource.Id.textPlusFifty);
            TextView tvPlusHundred = FindViewById<TextView>(Resource.Id.textPlusHundred);
            TextView tvPlusFiftyMulti = FindViewById<TextView>(Resource.Id.textPlusFiftyMulti);
            TextView tvPlusFiveHundred = FindViewById<TextView>(Resource.Id.textPlusFiveHundred);
            TextView tvPointsFinal = FindViewById<TextView>(Resource.Id.textPointsFinal);
            TextView tvMulti = FindViewById<TextView>(Resource.Id.textMulti);
            TextView tvTotalScore = FindViewById<TextView>(Resource.Id.textTotalScore);

            // Disables the back key's forfeit prompt on the result board.
            boolButtonsEnabled = false;
            int intPoints;
            bool boolFull = false;

            tvTotalScore.Text = "FINAL SCORE:  " + intScore.ToString();
            // The base is 50 points plus 50 for each hit; 6 hits give 350.
            intPoints = 50 + (50 * intScore);
            tvPlusFifty.Text = "+50";
            tvPlusFiftyMulti.Text = "+" + (50 * intScore).ToString();
            // More than four hits also meets the better-than-odds challenge that CheckChallenges checks.
            if (intScore > 4)
            {
                boolFull = true;
                // Each hit past 4 adds 100 more. Example: 7 hits add 300, so 450 becomes 750.
                tvPlusHundred.Text = "+" + ((intScore - 4) * 100).ToString();
                intPoints = intPoints + ((intScore - 4) * 100);
            }
            // A perfect game adds a flat 500. Example: 20 hits total 50 + 1000 + 1600 + 500 = 3150
            // before the multiplier.
            if (intScore == 20)
            {
                tvPlusFiveHundred.Text = "+500";
                intPoints = intPoints + 500;
            }
            // Example: 6 hits give 550 before the multiplier. Abundance makes it 1100; without
            // Abundance, a 1.5 multiplier gives 825.
            if (boolDoubleUp == true)
            {
                tvMulti.Text = "2x";
                intPoints = intPoints * 2;
            }
            else
            {
                tvMulti.Text = MainActivity.dblMultiplier.ToString() + "x";
                // The cast truncates toward zero, so fractional points are dropped.
                intPoints = (int)(intPoints * MainActivity.dblMultiplier);
            }
            tvPointsFinal.Text = intPoints.ToString();


            // Enable layouts
            RelativeLayout layoutResultTable = FindViewById<RelativeLayout>(Resource.Id.layout_ManifestationResultBoard);
            layoutResultTable.Visibility = ViewStates.Visible;

            //Fade In screen
            FadeInResult();
            PlaySound(FXReward, 1, 0);

            //Update total points
            MainActivity.UpdatePoints(intPoints);
            // Saves the score and points. UpdatePoints has already granted the points just above.
            SaveScoreData(intScore, intPoints);
            // Kept so OnRewarded can grant the same amount as a bonus.
            intFinalPoints = intPoints;

            //Challenges

            MainActivity.CheckChallenges(boolFull, DateTime.Now);
        }


        /// <summary>
        /// The stored top score and total points are read back, so a replayed game adds to them.
        /// </summary>
        public static void SaveScoreData(int score, int points)
        {
            // Reads and writes the private Scores preferences through the application context, so
            // this static method needs no activity.
            var prefs = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            var prefEditor = prefs.Edit();



            // The top score only goes up; a tie or a lower score leaves it unchanged.
            if (score > prefs.GetInt("TopScoreManifest", 0))
            {
                prefEditor.PutInt("TopScoreManifest", score);
            }

            // The points total and the history are updated only while online; offline games change
            // only the top score.
            if (MainActivity.boolOnline == true)
            {
                prefEditor.PutInt("TotalPointsManifest", prefs.GetInt("TotalPointsManifest", 0) + points);
                // Appends a "~MA" entry to the existing history. Example: an empty store with 350
                // points gives "History: ~MA350".
                prefEditor.PutString("PointsHistory", PointsHistory() + "~MA" + points);
            }
            // Commit writes the changes synchronously before returning.
            prefEditor.Commit();
        }
        /// <summary>
        /// Returns the stored history, or "History: " when none has been saved yet.
        /// </summary>
        private static string PointsHistory()
        {
            var prefs = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            return prefs.GetString("PointsHistory", "History: ");
        }

        /// <summary>
        /// Shows a closing dialog and grants 100 points as soon as the dialog is shown, before any
        /// choice. Report goes to sendErrorMessage, and Close returns to the main menu.
        /// </summary>
        private void exceptionCatcher(Exception e, int intErrorMethod)
        {
            Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this, Resource.Style.MyTheme_Splash);
            builder.SetTitle("Whoops!");
            builder.SetMessage("Unfortunately a problem occurred and this game needs to close." + System.Environment.NewLine + System.Environment.NewLine + "You have been awarded 100 points as compensation. Please help us prevent future problems by reporting this error!");
            builder.SetPositiveButton("Report", (senderAlert, args) =>
            {
                sendErrorMessage(e, intErrorMethod);

            });
            builder.SetNegativeButton("Close", (senderAlert, args) =>
            {
                ExitToMainMenu();
            });

            Dialog dialog = builder.Create();
            dialog.Show();

            MainActivity.UpdatePoints(100);
        }


        /// <summary>
        /// Builds a send intent with the message/rfc822 type, so mail apps can handle it. The body
        /// includes the exception text and the given method code. After starting the intent, it
        /// leaves for the main menu.
        /// </summary>
        private void sendErrorMessage(Exception e, int intErrorMethod)
        {
            Intent email = new Intent(Intent.ActionSend);
            email.PutExtra(Intent.ExtraEmail, new[] { "support@gamestudio.example" });
            email.PutExtra(Intent.ExtraSubject, "PMG Error Report");
            string strBody = "Error report for 'Psychic Mini Games' on Android. v " + MainActivity.strCurrentVersion + System.Environment.NewLine + System.Environment.NewLine;
            strBody = strBody + "Thank you for helping us improve. Please take a moment to tell us what you were doing in the app when the problem occurred." + System.Environment.NewLine + System.Environment.NewLine;
            strBody = strBody + "When the problem occurred I was: " + System.Environment.NewLine + System.Environment.NewLine;
            strBody = strBody + "The error generated was: " + e.ToString() + ": (1." + intErrorMethod.ToString() + "in V." + MainActivity.strCurrentVersion;
            email.PutExtra(Intent.ExtraText, strBody);
            email.SetType("message/rfc822");
            StartActivity(email);
            ExitToMainMenu();
        }

    }
}
