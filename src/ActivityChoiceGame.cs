/*
 * Runs a round-based guessing game that two activities share. Each subclass's constructor fills
 * the protected ids, round count and odds. OnCreate then wires the views, starts the shared
 * background music and fades the choice buttons in. A tap goes through CheckAnswer, which closes
 * the buttons, draws the answer, reveals markers through the subclass's MarkerShown and counts a
 * hit. It then hands over to ResetRounds, which either reopens the buttons for the next round or
 * calls ShowResult. ShowResult computes the point total, shows it, and passes it to MainActivity
 * and SaveScoreData. boolButtonsEnabled is the shared gate that keeps taps and the back key
 * inactive between rounds.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace Android_PsychicMiniGames
{
    // Clairsentience and Claircognizance: each round the player taps one of the choices, and a hit
    // is the one the answer, drawn after the tap, falls on. Each game's constructor sets the rest.
    public abstract class ActivityChoiceGame : Activity
    {
        /// <summary>
        /// intChoices lists the choice buttons in choice order, 1 up. intMarkers needs an entry for
        /// each choice, since CheckAnswer indexes it with intAnswer - 1 and MarkersFade asks
        /// MarkerShown about each of its entries. intOdds is the hit count above which ShowResult
        /// adds a bonus.
        /// </summary>
        protected int intLayout, intMusic, intRoundCount, intOdds;
        protected int[] intChoices, intMarkers;
        protected string strGame, strHistoryTag;
        Random r = new Random();
        /// <summary>
        /// The round now being played, 1 up; ResetRounds advances it after every answer.
        /// </summary>
        int intRounds = 1;
        int intScore;
        /// <summary>
        /// Drawn afresh in each CheckAnswer and protected so MarkerShown can compare a choice with
        /// it; it is 0 before the first tap.
        /// </summary>
        protected int intAnswer;
        /// <summary>
        /// The gate shared by the choice taps and the back key: FadeButtonsIn opens it and
        /// CheckAnswer closes it.
        /// </summary>
        bool boolButtonsEnabled;
        SoundPool _soundPool;
        /// <summary>
        /// Sample ids returned by SoundPool.Load; they stay 0 when sound was off at creation.
        /// </summary>
        int FXHitLow;
        int FXHitMid;
        int FXHitHigh;
        int FXReward;

        // Whether the marker of choice i (1 up) shows when the answer is revealed.
        protected abstract bool MarkerShown(int i);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestWindowFeature(WindowFeatures.NoTitle);
            // A replay keeps the player that is already playing.
            if (!MainActivity.boolRestarted)
            {
                MainActivity.mediaBackgroundMusic = MediaPlayer.Create(this, intMusic);
            }
            MainActivity.mediaBackgroundMusic.Looping = true;
            // On a replay Start is skipped here, and the shared player carried over from the
            // previous game is left as it is.
            if (MainActivity.boolMusicOn && !MainActivity.boolRestarted)
            {
                MainActivity.mediaBackgroundMusic.Start();
            }
            if (MainActivity.boolSoundOn)
            {
                // Allows up to 10 simultaneous streams on the music stream type; the last argument
                // is the sample-rate converter quality.
                _soundPool = new SoundPool(10, Android.Media.Stream.Music, 0);
                FXHitLow = _soundPool.Load(this, Resource.Raw.hit_low, 1);
                FXHitMid = _soundPool.Load(this, Resource.Raw.hit_mid, 1);
                FXHitHigh = _soundPool.Load(this, Resource.Raw.hit_high, 1);
                FXReward = _soundPool.Load(this, Resource.Raw.fx_reward, 1);
                // Load only starts loading; the entry sound plays once its sample is ready.
                _soundPool.LoadComplete += (sender, e) => { if (e.SampleId == FXReward) PlaySound(FXReward, 1, 0); };
            }
            OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.fadeout);
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            // SetContentView must come before Delegations, which looks the views up, and
            // FadeButtonsIn opens the gate only after the handlers are attached.
            SetContentView(intLayout);
            Delegations();
            FadeButtonsIn();
        }
        private void Delegations()
        {
            ImageView btnBack = FindViewById<ImageView>(Resource.Id.btnRefresh);
            // Same gate and forfeit prompt as the system back key.
            btnBack.Click += delegate
            {
                OnBackPressed();
            };
            for (int i = 0; i < intChoices.Length; i++)
            {
                // Copied inside the loop so each handler captures its own choice number; capturing
                // i instead would make every lane report 4 with three lanes, the value i + 1 holds
                // after the loop ends.
                int intChoice = i + 1;
                ImageView btnChoice = FindViewById<ImageView>(intChoices[i]);
                btnChoice.Click += delegate
                {
                    CheckAnswer(intChoice);
                };
            }

            //GAME OVER
            Button btnExitToMenu = FindViewById<Button>(Resource.Id.btnMainMenu);
            Button btnPlayAgain = FindViewById<Button>(Resource.Id.btnPlayAgain);
            btnExitToMenu.Click += delegate
            {
                ExitToMainMenu();
            };
            btnPlayAgain.Click += delegate
            {
                // Marks the next OnCreate as a replay so it reuses the running music; GetType()
                // restarts whichever subclass is playing, and Finish drops this instance along
                // with its score.
                MainActivity.boolRestarted = true;
                Intent intent = new Intent(this, GetType());
                intent.SetFlags(ActivityFlags.NewTask);
                StartActivity(intent);
                Finish();
            };

            // The typeface is loaded once from assets and shared by the round, score and
            // final-score text views.
            Typeface tfTitle = Typeface.CreateFromAsset(Assets, "Cubano-Regular.otf");
            SetFont(tfTitle, Resource.Id.textRound);
            SetFont(tfTitle, Resource.Id.textScore);
            SetFont(tfTitle, Resource.Id.textFinal);
            SetFont(tfTitle, Resource.Id.textScore2);
        }
        // The pool exists only if sound was on at creation, so failures are swallowed.
        private void PlaySound(int soundId, float volume, int loop)
        {
            try
            {
                if (MainActivity.boolSoundOn)
                {
                    // Same volume on both channels, priority 1, playback rate 1.
                    _soundPool.Play(soundId, volume, volume, 1, loop, 1f);
                }
            }
            catch
            {

            }
        }
        private void PlayHit()
        {
            // The upper bound of Next is exclusive, so 1, 2 or 3 pick the low, mid or high sample
            // with equal chance.
            int intSound = r.Next(1, 4);
            int HitSound = FXHitLow;
            if (intSound == 2) { HitSound = FXHitMid; }
            if (intSound == 3) { HitSound = FXHitHigh; }
            PlaySound(HitSound, 1, 0);
        }
        private void SetFont(Typeface tf, int i)
        {
            TextView tv = FindViewById<TextView>(i);
            tv.Typeface = tf;
        }
        // Ignored while a round resolves or the results show, so the forfeit prompt only appears
        // during play.
        public override void OnBackPressed()
        {
            if (boolButtonsEnabled)
            {
                ExitPrompt();
            }
        }
        private void Vibrate(long l)
        {
            // The length is in milliseconds; any failure getting or using the vibrator is
            // swallowed.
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
        /// Runs as async void from the click handler. Example with seven chakras: Next(1, 8) gives
        /// 1 to 7, and a tap on chakra 3 scores only when 3 is drawn.
        /// </summary>
        private async void CheckAnswer(int choice)
        {
            if (boolButtonsEnabled)
            {
                // Closed first so taps during the delays are ignored until FadeButtonsIn.
                boolButtonsEnabled = false;
                FadeButtonsOut();
                // Drawn after the tap, so the choice cannot influence it.
                intAnswer = r.Next(1, intChoices.Length + 1);
                // MarkerShown reads intAnswer, so markers can only be revealed after the draw.
                MarkersFade(true);
                // A hit waits 1500 ms instead of 500, leaving room for the marker fade that starts
                // 750 ms in.
                if (choice == intAnswer)
                {
                    intScore += 1;
                    PlayHit();
                    Vibrate(500);
                    // A hit clears the marker on what it found.
                    ImageFadeOut(intMarkers[intAnswer - 1], 750);
                    await Task.Delay(1500);
                }
                else
                {
                    await Task.Delay(500);
                }
                // ResetRounds runs up to its first await and returns, so the score text below
                // updates while the markers fade.
                ResetRounds();
                TextView tvScore = FindViewById<TextView>(Resource.Id.textScore);
                tvScore.Text = "Score: " + intScore.ToString();
            }
        }
        /// <summary>
        /// Example: with intRoundCount 15, the answer in round 15 makes intRounds 16. That fails
        /// the test and shows the results, so exactly 15 rounds are played. The gate stays closed
        /// through the results, so the choices and the back key stay inactive there.
        /// </summary>
        private async void ResetRounds()
        {
            MarkersFade(false);
            await Task.Delay(500);
            intRounds += 1;
            if (intRounds <= intRoundCount)
            {
                TextView tvRound = FindViewById<TextView>(Resource.Id.textRound);
                tvRound.Text = "Round " + intRounds.ToString() + " of " + intRoundCount.ToString();
                FadeButtonsIn();
            }
            else
            {
                ShowResult();
            }
        }
        protected override void OnPause()
        {
            base.OnPause();
            try
            {
                // Touches the shared player only when music is on; any exception from it is
                // swallowed.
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
        // Nothing is saved on a forfeit.
        private void ExitPrompt()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.MyDialogTheme);
            alert.SetTitle("Leave Game");
            alert.SetMessage("Are you sure you want to forfeit? All points for this game will be lost.");
            alert.SetPositiveButton("Exit", (senderAlert, args) =>
            {
                ExitToMainMenu();
            });
            // Cancel only closes the dialog; the gate is still open, so play simply continues.
            alert.SetNegativeButton("Cancel", (senderAlert, args) =>
            {

            });
            Dialog dialog = alert.Create();
            dialog.Show();
        }
        // Stops the shared music so the menu can start its own.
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

                }
            }
            // The menu starts as a new task and this game is finished, so it does not stay on the
            // back stack.
            Intent intent = new Intent(this, typeof(MainActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }
        /// <summary>
        /// Fades from transparent to opaque over 500 ms, delayed by offset. FillAfter keeps the
        /// view opaque afterwards, and the view is made visible first so the fade has something to
        /// draw.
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
        // Hidden at once; the fade still plays over it.
        private void ImageFadeOut(int input, int delay)
        {
            ImageView img = FindViewById<ImageView>(input);
            Animation fade = AnimationUtils.LoadAnimation(this, Resource.Animation.fadeout);
            fade.StartOffset = delay;
            img.Visibility = ViewStates.Invisible;
            img.StartAnimation(fade);
        }
        /// <summary>
        /// Fading out touches only markers that are still visible, so the marker CheckAnswer
        /// already hid and markers never shown are skipped.
        /// </summary>
        private void MarkersFade(bool boolIn)
        {
            for (int i = 0; i < intMarkers.Length; i++)
            {
                if (boolIn && MarkerShown(i + 1)) { ImageFadeIn(intMarkers[i], 0); }
                else if (!boolIn && FindViewById<ImageView>(intMarkers[i]).Visibility == ViewStates.Visible) { ImageFadeOut(intMarkers[i], 0); }
            }
        }
        /// <summary>
        /// Buttons fade in 50 ms apart, so the seventh chakra starts at 300 ms; the gate opens at
        /// once, not when the fades end.
        /// </summary>
        private void FadeButtonsIn()
        {
            for (int i = 0; i < intChoices.Length; i++)
            {
                ImageFadeIn(intChoices[i], i * 50);
            }
            boolButtonsEnabled = true;
        }
        private void FadeButtonsOut()
        {
            for (int i = 0; i < intChoices.Length; i++)
            {
                ImageFadeOut(intChoices[i], i * 50);
            }
        }
        // 50 for finishing, 50 a hit, 100 more a hit above the odds, 500 for a perfect game, then
        // the multiplier.
        private void ShowResult()
        {
            TextView tvRound1 = FindViewById<TextView>(Resource.Id.tvOption1);
            TextView tvRound5 = FindViewById<TextView>(Resource.Id.tvOption5);
            TextView tvRound10 = FindViewById<TextView>(Resource.Id.tvOption10);
            TextView tvRound20 = FindViewById<TextView>(Resource.Id.tvOption20);
            TextView tvFinal = FindViewById<TextView>(Resource.Id.textFinal);
            TextView tvMultiplier = FindViewById<TextView>(Resource.Id.tvMultiplier);
            TextView tvScore = FindViewById<TextView>(Resource.Id.textScore2);
            bool boolFull = false;
            tvScore.Text = "FINAL SCORE:  " + intScore.ToString();
            // Example for Cognizance with score 8, odds 5, 15 rounds and a multiplier of 1.5: 50 +
            // 400 = 450, plus (8 - 5) * 100 gives 750, no perfect bonus, then 750 * 1.5 = 1125.
            int intTotal = 50 + (50 * intScore);
            tvRound1.Text = "+50";
            tvRound10.Text = "+" + (50 * intScore).ToString();
            // boolFull, passed on to CheckChallenges, is true only when the score beats the odds;
            // otherwise the bonus line keeps the layout's text.
            if (intScore > intOdds)
            {
                boolFull = true;
                tvRound5.Text = "+" + ((intScore - intOdds) * 100).ToString();
                intTotal = intTotal + ((intScore - intOdds) * 100);
            }
            if (intScore == intRoundCount)
            {
                tvRound20.Text = "+500";
                intTotal = intTotal + 500;
            }
            tvMultiplier.Text = MainActivity.dblMultiplier.ToString() + "x";
            // The cast drops any fraction: 750 * 1.25 = 937.5 becomes 937.
            intTotal = (int)(intTotal * MainActivity.dblMultiplier);
            tvFinal.Text = intTotal.ToString();
            RelativeLayout lloResults = FindViewById<RelativeLayout>(Resource.Id.resultsLayout);
            lloResults.Visibility = ViewStates.Visible;
            lloResults.StartAnimation(AnimationUtils.LoadAnimation(this, Resource.Animation.abc_fade_in));
            PlaySound(FXReward, 1, 0);
            // The same total goes to MainActivity's points, this game's saved totals and history,
            // and then the challenge check, in that order.
            MainActivity.UpdatePoints(intTotal);
            SaveScoreData(intScore, intTotal);
            MainActivity.CheckChallenges(boolFull, DateTime.Now);
        }
        // Total and history are kept only while online, as UpdatePoints does.
        public void SaveScoreData(int score, int points)
        {
            ISharedPreferences pref = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            // The top score is the hit count, not points; it is kept per game and saved even
            // offline.
            if (score > pref.GetInt("TopScore" + strGame, 0))
            {
                editor.PutInt("TopScore" + strGame, score);
            }
            if (MainActivity.boolOnline)
            {
                editor.PutInt("TotalPoints" + strGame, pref.GetInt("TotalPoints" + strGame, 0) + points);
                // Appends the tag and the points to the stored string, so a Cognizance total of
                // 1125 adds ~CO1125 after the existing text.
                editor.PutString("PointsHistory", PointsHistory() + strHistoryTag + points.ToString());
            }
            // Commit writes both edits together and synchronously.
            editor.Commit();
        }
        /// <summary>
        /// Gives "History: " when nothing is stored yet, so the first entry follows that prefix.
        /// </summary>
        private static string PointsHistory()
        {
            ISharedPreferences pref = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            return pref.GetString("PointsHistory", "History: ");
        }
    }
}
