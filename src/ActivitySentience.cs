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
    [Activity(Label = "ActivitySentience", Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ActivitySentience : Activity
    {
        Random r = new Random();
        int intRounds = 1;
        int intScore;
        int intAnswer;
        bool boolButtonsEnabled;
        SoundPool _soundPool;
        int FXHitLow;
        int FXHitMid;
        int FXHitHigh;
        int FXReward;
        // Root to crown; choice and answer 1 to 7 index both arrays.
        int[] intChakras = { Resource.Id.btnChakra1, Resource.Id.btnChakra2, Resource.Id.btnChakra3, Resource.Id.btnChakra4, Resource.Id.btnChakra5, Resource.Id.btnChakra6, Resource.Id.btnChakra7 };
        int[] intBlocks = { Resource.Id.imgBlock1, Resource.Id.imgBlock2, Resource.Id.imgBlock3, Resource.Id.imgBlock4, Resource.Id.imgBlock5, Resource.Id.imgBlock6, Resource.Id.imgBlock7 };

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestWindowFeature(WindowFeatures.NoTitle);
            // A replay keeps the player that is already playing.
            if (!(MainActivity.boolRestarted))
            {
                MainActivity.mediaBackgroundMusic = MediaPlayer.Create(this, Resource.Raw.space_sounds);
            }
            MainActivity.mediaBackgroundMusic.Looping = true;
            if ((MainActivity.boolMusicOn) && (!(MainActivity.boolRestarted)))
            {
                MainActivity.mediaBackgroundMusic.Start();
            }
            if ((MainActivity.boolSoundOn))
            {
                _soundPool = new SoundPool(10, Android.Media.Stream.Music, 0);
                FXHitLow = _soundPool.Load(this, Resource.Raw.hit_low, 1);
                FXHitMid = _soundPool.Load(this, Resource.Raw.hit_mid, 1);
                FXHitHigh = _soundPool.Load(this, Resource.Raw.hit_high, 1);
                FXReward = _soundPool.Load(this, Resource.Raw.fx_reward, 1);
            }
            OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.fadeout);
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            SetContentView(Resource.Layout.Layout_Sentience);
            Delegations();
            FadeButtonsIn();
            PlaySound(FXReward, 1, 0);
        }
        private void Delegations()
        {
            ImageView btnBack = FindViewById<ImageView>(Resource.Id.btnRefresh);
            // Same gate and forfeit prompt as the system back key.
            btnBack.Click += delegate
            {
                OnBackPressed();
            };
            for (int i = 0; i < 7; i++)
            {
                int intChoice = i + 1;
                ImageView btnChakra = FindViewById<ImageView>(intChakras[i]);
                btnChakra.Click += delegate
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
                MainActivity.boolRestarted = true;
                Intent intent = new Intent(this, typeof(ActivitySentience));
                intent.SetFlags(ActivityFlags.NewTask);
                StartActivity(intent);
                Finish();
            };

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
                if ((MainActivity.boolSoundOn))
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
        private async void CheckAnswer(int choice)
        {
            if (boolButtonsEnabled)
            {
                // Closed first so taps during the delays are ignored until FadeButtonsIn.
                boolButtonsEnabled = false;
                FadeButtonsOut();
                // Drawn after the tap, so the choice cannot influence it: one in seven.
                intAnswer = r.Next(1, 8);
                ImageFadeIn(intBlocks[intAnswer - 1], 0);
                if (choice == intAnswer)
                {
                    intScore += 1;
                    PlayHit();
                    Vibrate(500);
                    // A hit clears the block it found.
                    ImageFadeOut(intBlocks[intAnswer - 1], 750);
                    await Task.Delay(1500);
                }
                else
                {
                    await Task.Delay(500);
                }
                ResetRounds();
                TextView tvScore = FindViewById<TextView>(Resource.Id.textScore);
                tvScore.Text = "Score: " + intScore.ToString();
            }
        }
        private async void ResetRounds()
        {
            ImageView imgBlock = FindViewById<ImageView>(intBlocks[intAnswer - 1]);
            if (imgBlock.Visibility == ViewStates.Visible)
            {
                ImageFadeOut(intBlocks[intAnswer - 1], 0);
            }
            await Task.Delay(500);
            intRounds += 1;
            if (intRounds < 15)
            {
                TextView tvRound = FindViewById<TextView>(Resource.Id.textRound);
                tvRound.Text = "Round " + intRounds.ToString() + " of 14";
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
                if ((MainActivity.boolMusicOn))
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
                if ((MainActivity.boolMusicOn))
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
            alert.SetNegativeButton("Cancel", (senderAlert, args) =>
            {

            });
            Dialog dialog = alert.Create();
            dialog.Show();
        }
        // Stops the shared music so the menu can start its own.
        private void ExitToMainMenu()
        {
            if ((MainActivity.boolMusicOn))
            {
                try
                {
                    MainActivity.mediaBackgroundMusic.Stop();
                }
                catch
                {

                }
            }
            Intent intent = new Intent(this, typeof(MainActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }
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
        private void FadeButtonsIn()
        {
            for (int i = 0; i < 7; i++)
            {
                ImageFadeIn(intChakras[i], i * 50);
            }
            // Input reopens as the fades start, not when they finish.
            boolButtonsEnabled = true;
        }
        private void FadeButtonsOut()
        {
            for (int i = 0; i < 7; i++)
            {
                ImageFadeOut(intChakras[i], i * 50);
            }
        }
        // 50 for finishing, 50 a hit, 100 more a hit above 2 (the odds over 14 rounds), 500 for a
        // perfect game, then the multiplier.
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
            int intTotal = 50 + (50 * intScore);
            tvRound1.Text = "+50";
            tvRound10.Text = "+" + (50 * intScore).ToString();
            if (intScore > 2)
            {
                boolFull = true;
                tvRound5.Text = "+" + ((intScore - 2) * 100).ToString();
                intTotal = intTotal + ((intScore - 2) * 100);
            }
            if (intScore == 14)
            {
                tvRound20.Text = "+500";
                intTotal = intTotal + 500;
            }
            tvMultiplier.Text = MainActivity.dblMultiplier.ToString() + "x";
            intTotal = (int)(intTotal * MainActivity.dblMultiplier);
            tvFinal.Text = intTotal.ToString();
            RelativeLayout lloResults = FindViewById<RelativeLayout>(Resource.Id.resultsLayout);
            lloResults.Visibility = ViewStates.Visible;
            lloResults.StartAnimation(AnimationUtils.LoadAnimation(this, Resource.Animation.abc_fade_in));
            PlaySound(FXReward, 1, 0);
            MainActivity.UpdatePoints(intTotal);
            SaveScoreData(intScore, intTotal);
            MainActivity.CheckChallenges(boolFull, DateTime.Now);
        }
        // The top score is compared with the cached stats; total and history are kept only while
        // online, as UpdatePoints does.
        public static void SaveScoreData(int score, int points)
        {
            ISharedPreferences pref = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            ISharedPreferencesEditor editor = pref.Edit();
            if (score > MainActivity.statsSentience[0])
            {
                editor.PutInt("TopScoreSentience", score);
            }
            if (MainActivity.boolOnline)
            {
                editor.PutInt("TotalPointsSentience", (MainActivity.statsSentience[1]) + points);
                editor.PutString("PointsHistory", PointsHistory() + "~SE" + points.ToString());
            }
            editor.Commit();
        }
        private static string PointsHistory()
        {
            ISharedPreferences pref = Android.App.Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
            return pref.GetString("PointsHistory", "History: ");
        }
    }
}
