/*
 * Runs an eight-round guessing game: the player taps a clue marker, three location images slide
 * in, and one position, drawn at random, counts as the hit. OnCreate sets up shared music and
 * sounds, wires every click handler in Delegations, preloads ads and draws the first locations.
 * Each choice goes through CheckAnswer, whose closing animation calls ResetRounds; that starts the
 * next round or, after round eight, goes through ShowInterstitial to ShowResult. Three charms,
 * bought when none are left, change a round, and boolButtonsEnabled gates input while animations
 * run. Results go to MainActivity's static state and to shared preferences.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using System.Threading.Tasks;
using Android.Text;
using Android.Graphics;
using Android.Gms.Ads.Rewarded;
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Android_PsychicMiniGames.Ads;
using Android.Media;
using MainPage.Ads;

namespace Android_PsychicMiniGames
{
	[Activity(Label = "ActivityRemote", ScreenOrientation = ScreenOrientation.Portrait)]
	public partial class ActivityRemote : Activity
	{
		#region Variables
		/// <summary>
		/// Hits counted this game; ShowResult turns this count into points.
		/// </summary>
		int intScore = 0;
		/// <summary>
		/// Position, 1 to 3, that wins this round; SetLocations draws it, and CheckAnswer redraws
		/// it while a Guidance split is active.
		/// </summary>
		int intAnswer = 0;
		/// <summary>
		/// Position, 1 to 3, greyed out and disabled by a Guidance split; CheckAnswer never moves
		/// the answer onto it.
		/// </summary>
		int intHiddenLocation = 0;
		/// <summary>
		/// Total awarded by ShowResult, kept so OnRewarded can pay the same amount again; it stays
		/// 0 until the result screen has run.
		/// </summary>
		int intFinalPoints = 0;
		/// <summary>
		/// Current round, 1 to 8; ResetRounds raises it and ends the game once a round finishes at
		/// 8, while a Time-Turner lowers it by one.
		/// </summary>
		int intRounds = 1;
		/// <summary>
		/// Input gate for the clue, choice and back buttons. It is cleared as soon as a tap is
		/// accepted and set again only when the next step is ready, so repeated taps during
		/// animations do nothing.
		/// </summary>
		bool boolButtonsEnabled = false;
		/// <summary>
		/// Whether the last choice was a hit; a Time-Turner is refused after a hit.
		/// </summary>
		bool boolLastRoundWasHit = false;
		/// <summary>
		/// True while a Guidance split is active for the current round; CheckAnswer uses it up.
		/// </summary>
		bool bool5050 = false;
		/// <summary>
		/// Set by Abundance; ShowResult then applies a flat 2x instead of
		/// MainActivity.dblMultiplier.
		/// </summary>
		bool boolDoubleUp = false;
		/// <summary>
		/// Records that the previous round used a split, so a Time-Turner replay can restore the
		/// split without spending another Guidance charm.
		/// </summary>
		bool boolLastRoundWasSplit = false;
		/// <summary>
		/// Once a reward has been paid, CallRewarded stops loading further rewarded ads.
		/// </summary>
		bool boolRewardGiven = false;
		

		/// <summary>
		/// Shared generator for the answer position and the location shuffle.
		/// </summary>
		Random r = new Random();

		/// <summary>
		/// Interstitial set from the listener's AdLoaded event; while it is null, ShowInterstitial
		/// goes straight to its continuation.
		/// </summary>
		private InterstitialAd _adInterstitial;
		/// <summary>
		/// Rewarded ad; null means nothing is ready to show, and ShowRewarded then starts a new
		/// load instead.
		/// </summary>
		private RewardedAd _rewardedAd;
		private RewardedVidListenerCustom rewardedVidListener = new RewardedVidListenerCustom();
		private AdlistenerCustom interstitialListener = new AdlistenerCustom();

		/// <summary>
		/// Static, so a later instance, such as the one Start Over launches, can release the
		/// previous pool before building its own.
		/// </summary>
		public static SoundPool _soundPool;

		/// <summary>
		/// Sample ids returned by SoundPool.Load and passed to Play; they stay 0 when sound is off
		/// and no pool is built.
		/// </summary>
		int FXHitLow;
		int FXHitMid;
		int FXHitHigh;
		int FXReward;
		int FXPowerup;

		/// <summary>
		/// Ten location drawables; SetLocations shows three of them per round in random order, and
		/// which picture appears has no bearing on intAnswer.
		/// </summary>
		int[] intLocations = new int[]
		{
			Resource.Drawable.Location1,
			Resource.Drawable.Location2,
			Resource.Drawable.Location3,
			Resource.Drawable.Location4,
			Resource.Drawable.Location5,
			Resource.Drawable.Location6,
			Resource.Drawable.Location7,
			Resource.Drawable.Location8,
			Resource.Drawable.Location9,
			Resource.Drawable.Location10
		};
		#endregion

		#region Overrides

		/// <summary>
		/// Builds the screen and starts the first round. SetContentView must come before
		/// Delegations and the later calls, because they look views up by id. AnimationFirstEntry
		/// opens input only after SetLocations has drawn the answer.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);

			// On a Start Over, the new instance keeps the player that is already looping instead
			// of creating a second one.
			if (MainActivity.boolRestarted == false)
			{
				MainActivity.mediaBackgroundMusic = MediaPlayer.Create(this, Resource.Raw.Ears_Ringing_v2);
			}

			MainActivity.mediaBackgroundMusic.Looping = true;

			// The player is started only on a fresh entry; after Start Over it is already playing.
			if (MainActivity.boolMusicOn == true && MainActivity.boolRestarted == false)
			{
				MainActivity.mediaBackgroundMusic.Start();
			}

			if (MainActivity.boolSoundOn == true)
			{
				// Releases the pool left by any earlier instance, then builds a new one that plays
				// up to ten streams at once.
				_soundPool?.Release();
				_soundPool = new SoundPool(10, Stream.Music, 0);
				FXHitLow = _soundPool.Load(this, Resource.Raw.SoundHitLow, 1);
				FXHitMid = _soundPool.Load(this, Resource.Raw.SoundHitMid, 1);
				FXHitHigh = _soundPool.Load(this, Resource.Raw.SoundHitHigh, 1);
				FXReward = _soundPool.Load(this, Resource.Raw.SoundReward, 1);
				FXPowerup = _soundPool.Load(this, Resource.Raw.SoundPowerUp, 1);
				// Load only starts loading; the entry sound plays once its sample is ready.
				_soundPool.LoadComplete += (sender, e) => { if (e.SampleId == FXReward) PlaySound(FXReward, 1F, 0); };
			}
			OverridePendingTransition(Resource.Animation.fadein, Resource.Animation.rightslideout);

			// Keeps the display awake for the whole game.
			Window.AddFlags(Android.Views.WindowManagerFlags.KeepScreenOn);

			SetContentView(Resource.Layout.ActivityRemote);
			Delegations();
			CallInterstitial();
			SmokeAnimation();
			StarAnimation();
			SetLocations();
			AnimationFirstEntry();
			CallRewarded();

		}

		#endregion
		#region Delegations
		/// <summary>
		/// Looks up views, hides the Correct banner and attaches every click handler; the Fonts,
		/// Powerups and MiscImages regions below still run inside this method.
		/// </summary>
		private void Delegations()
		{
			ImageView settings = FindViewById<ImageView>(Resource.Id.btnSettingsExit);
			ImageView clue = FindViewById<ImageView>(Resource.Id.imgClueExclamationRemote);
			LinearLayout layoutChoices = FindViewById<LinearLayout>(Resource.Id.layoutChoicesRemote);
			ImageView btnLocation1 = FindViewById<ImageView>(Resource.Id.imageViewRemote1);
			ImageView btnLocation2 = FindViewById<ImageView>(Resource.Id.imageViewRemote2);
			ImageView btnLocation3 = FindViewById<ImageView>(Resource.Id.imageViewRemote3);
			TextView tboxInstructions = FindViewById<TextView>(Resource.Id.tboxRemoteHint);
			TextView tboxInstructions2 = FindViewById<TextView>(Resource.Id.tboxRemoteHint2);
			LinearLayout msgCorrect = FindViewById<LinearLayout>(Resource.Id.layoutCorrect);

			msgCorrect.Visibility = ViewStates.Gone;

			settings.Click += delegate
			{
				OnBackPressed();
			};

			// Tapping the clue starts a round's choice phase. Input is closed, a fresh answer and
			// three fresh pictures are drawn, and the images slide in 50 ms apart; only the last
			// slide passes true, so input reopens when it ends.
			clue.Click += delegate
			{
				if (boolButtonsEnabled == true)
				{
					boolButtonsEnabled = false;
					tboxInstructions2.Visibility = ViewStates.Visible;
					tboxInstructions.Visibility = ViewStates.Gone;
					EnableTextInput(Resource.Id.edtScore1, false);
					EnableTextInput(Resource.Id.edtScore2, false);
					EnableTextInput(Resource.Id.edtScore3, false);
					EnableTextInput(Resource.Id.edtScore4, false);
					EnableTextInput(Resource.Id.edtScore5, false);
					FadeOutImage(Resource.Id.imgClueExclamationRemote, 0);
					SetLocations();
					layoutChoices.Visibility = ViewStates.Visible;
					SlideInImage(Resource.Id.imageViewRemote1, 0, false);
					SlideInImage(Resource.Id.imageViewRemote2, 50, false);
					SlideInImage(Resource.Id.imageViewRemote3, 100, true);
				}
			};

			// Each image reports its fixed position 1, 2 or 3 to CheckAnswer; the pictures change
			// between rounds, the positions do not.
			btnLocation1.Click += delegate
			{
				CheckAnswer(1);
			};

			btnLocation2.Click += delegate
			{
				CheckAnswer(2);
			};

			btnLocation3.Click += delegate
			{
				CheckAnswer(3);
			};

			Button btnExit = FindViewById<Button>(Resource.Id.btnExitToMainMenuRemote);
			Button btnStartOver = FindViewById<Button>(Resource.Id.btnStartOverRemote);
			btnExit.Click += delegate
			{
				ExitToMainMenu();
			};

			// Launches a fresh instance of this activity and finishes this one. boolRestarted
			// tells the new OnCreate to reuse the music that is playing, and the ad fields are
			// cleared before leaving.
			btnStartOver.Click += delegate
			{
				MainActivity.boolRestarted = true;
				_adInterstitial = null;
				_rewardedAd = null;
				Intent i = new Intent(this, typeof(ActivityRemote));
				i.SetFlags(ActivityFlags.NewTask);
				StartActivity(i);
				Finish();

			};

			#endregion
			#region Fonts
			
			// Both fonts are loaded from the app's assets by file name, so the files must exist
			// there under exactly these names.
			Typeface fontAR = Android.Graphics.Typeface.CreateFromAsset(this.Assets, "ARJULIAN.TTF");
			Typeface fontCubano = Android.Graphics.Typeface.CreateFromAsset(this.Assets, "Cubano-Regular.otf");

			SetFont(fontCubano, Resource.Id.tboxRemoteTitle);
			SetFont(fontCubano, Resource.Id.tboxRemoteScore);

			SetFont(fontCubano, Resource.Id.tboxScore5);
			SetFont(fontAR, Resource.Id.tboxRemoteHint);
			SetFont(fontAR, Resource.Id.tboxRemoteHint2);
			SetFont(fontCubano, Resource.Id.tboxScoreCorrectText);
			SetFont(fontCubano, Resource.Id.tboxScoreMultPoints);
			SetFont(fontCubano, Resource.Id.tboxScoreFiveBonus);
			SetFont(fontCubano, Resource.Id.tboxRemoteTotalPoints);

			#endregion
			#region Powerups
			ImageView btnPowerUpTimeTurner = FindViewById<ImageView>(Resource.Id.imgPowerTimeTurner);
			ImageView btnPowerUp5050 = FindViewById<ImageView>(Resource.Id.imgPower5050);
			ImageView btnPowerUpDoubleUp = FindViewById<ImageView>(Resource.Id.imgPowerDoubleUp);
			ImageView imgWatchVideo = FindViewById<ImageView>(Resource.Id.imgWatchVideo);
			imgWatchVideo.Click += delegate
			{
				ShowRewarded();
			};

			// The charm handlers are async because the out-of-stock branch awaits a price lookup
			// before it shows the purchase dialog.
			btnPowerUpTimeTurner.Click += async delegate
			{
				await TimeTurnerAsync();
			};

			btnPowerUp5050.Click += async delegate
			{
				await FiftyFiftyAsync();
			};

			btnPowerUpDoubleUp.Click += async delegate
			{
				await DoubleUpAsync();
			};

			#endregion
			#region MiscImages
			// The 'used' overlays start hidden.
			ImageView imgPowerTimeTurner = FindViewById<ImageView>(Resource.Id.imgPowerTimeTurnerUsed);
			imgPowerTimeTurner.Visibility = ViewStates.Invisible;
			ImageView imgPower5050 = FindViewById<ImageView>(Resource.Id.imgPower5050Used);
			imgPower5050.Visibility = ViewStates.Invisible;
			ImageView imgPowerDoubleUp = FindViewById<ImageView>(Resource.Id.imgPowerDoubleUpUsed);
			imgPowerDoubleUp.Visibility = ViewStates.Invisible;

			#endregion
		}

		/// <summary>
		/// Plays a loaded sample on both channels at the given volume and normal rate; loop 0 plays
		/// it once. Any exception, including one from a pool that was never built, is swallowed, so
		/// a sound problem does not stop the game.
		/// </summary>
		private void PlaySound(int soundId, float volume, int loop)
		{
			try
			{
				if (MainActivity.boolSoundOn == true)
				{
					_soundPool.Play(soundId, volume, volume, 1, loop, 1F);
				}
			}
			catch { }
		}

		/// <summary>
		/// Picks one of the three hit samples at random. Next(1, 4) excludes 4, so it yields 1, 2
		/// or 3 with equal chance, mapped to low, mid and high.
		/// </summary>
		private void PlayHit()
		{
			try
			{
				if (MainActivity.boolSoundOn == true)
				{
					int currentSound = 0;
					Random R = new Random();
					int intCheckSound = R.Next(1, 4);

					if (intCheckSound == 1)
					{
						currentSound = FXHitLow;
					}
					if (intCheckSound == 2)
					{
						currentSound = FXHitMid;
					}
					if (intCheckSound == 3)
					{
						currentSound = FXHitHigh;
					}

					_soundPool.Play(currentSound, 1F, 1F, 1, 0, 1F);
				}
			}
			catch { }
		}

		/// <summary>
		/// Any touch that reaches the activity itself closes the soft keyboard through the main
		/// layout's window token, then gets the default handling.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			LinearLayout lytMain = FindViewById<LinearLayout>(Resource.Id.layoutRemoteMain);
			var im = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Activity.InputMethodService);
			im.HideSoftInputFromWindow(lytMain.WindowToken, 0);
			return base.OnTouchEvent(e);
		}

		/// <summary>
		/// Applies a typeface to the TextView with the given id.
		/// </summary>
		private void SetFont(Typeface tf, int i)
		{
			TextView tb = FindViewById<TextView>(i);
			tb.Typeface = tf;
		}

		#region Mechanics
		/// <summary>
		/// Draws the winning position and the pictures for a round. OrderBy with a random key
		/// shuffles all ten drawables, and the first three go to the three image slots, so each
		/// slot shows a different array entry.
		/// </summary>
		private void SetLocations()
		{
			// Next(1, 4) returns 1, 2 or 3.
			intAnswer = r.Next(1, 4);
			int[] shuffledLocations = intLocations.OrderBy(x => r.Next()).ToArray();

			ImageView imgLocation1 = FindViewById<ImageView>(Resource.Id.imageViewRemote1);
			ImageView imgLocation2 = FindViewById<ImageView>(Resource.Id.imageViewRemote2);
			ImageView imgLocation3 = FindViewById<ImageView>(Resource.Id.imageViewRemote3);

			imgLocation1.SetImageResource(shuffledLocations[0]);
			imgLocation2.SetImageResource(shuffledLocations[1]);
			imgLocation3.SetImageResource(shuffledLocations[2]);
		}

		/// <summary>
		/// Vibrates for l milliseconds when vibration is enabled; errors from the service are
		/// swallowed.
		/// </summary>
		private void Vibrate(long l)
		{
			if (MainActivity.boolVibrationOn == true)
			{
				try
				{
					Vibrator v = (Vibrator)ApplicationContext.GetSystemService(Context.VibratorService);
					v.Vibrate(l);
				}
				catch { }
			}
		}

		/// <summary>
		/// Scores a tap on a position. The gate closes first, so a second tap during the animations
		/// cannot score twice. Both branches end in an animation whose end handler calls
		/// ResetRounds, and that reopens input.
		/// </summary>
		private void CheckAnswer(int choice)
		{
			if (boolButtonsEnabled == true)
			{
				boolButtonsEnabled = false;

				// With a split active, the earlier draw is ignored. A coin flip either makes the
				// tapped position the answer, or picks the lowest position that is neither the
				// tapped one nor the greyed-out one.
				if (bool5050 == true)
				{
					Random R = new Random();
					int intCheckAnswer = R.Next(0, 2);

					if (intCheckAnswer == 0)
					{
						intAnswer = choice;
					}
					else
					{
						// Trace: choice 2 with hidden 1 gives 1 (hidden), then 2 (tapped), then 3.
						// Choice 1 with hidden 3 gives 1 (tapped), then 2, which stands.
						intAnswer = 1;
						if (intAnswer == choice || intAnswer == intHiddenLocation) { intAnswer = 2; }
						if (intAnswer == choice || intAnswer == intHiddenLocation) { intAnswer = 3; }
					}
				}

				if (intAnswer == choice)
				{
					LinearLayout msgCorrect = FindViewById<LinearLayout>(Resource.Id.layoutCorrect);
					msgCorrect.Visibility = ViewStates.Visible;

					// Both animations target the answer's slot; the glow's end handler hides the
					// banner and calls ResetRounds.
					GlowSpinAnimation(intAnswer);
					SparkleAnimation(intAnswer);
					Vibrate(500);
					intScore = intScore + 1;
					TextView tboxScore = FindViewById<TextView>(Resource.Id.tboxRemoteScore);
					PlayHit();
					tboxScore.Text = "Score: " + intScore.ToString();
					boolLastRoundWasHit = true;
				}
				else
				{
					// On a miss the winning image plays the fail animation, which shows where the
					// answer was; its end handler calls ResetRounds.
					int img = 0;

					if (intAnswer == 1)
					{
						img = Resource.Id.imageViewRemote1;
					}
					if (intAnswer == 2)
					{
						img = Resource.Id.imageViewRemote2;
					}
					if (intAnswer == 3)
					{
						img = Resource.Id.imageViewRemote3;
					}

					AttentionAnimation(img);
					boolLastRoundWasHit = false;
				}

				// A split lasts one round; recording it lets a Time-Turner replay restore it.
				if (bool5050 == true)
				{
					bool5050 = false;
					boolLastRoundWasSplit = true;
					ImageFadeOut(Resource.Id.imageViewCrossoutRemote, 0);
				}
				else
				{
					boolLastRoundWasSplit = false;
				}
			}
		}

		/// <summary>
		/// Pauses the shared background music while the screen is hidden, and OnResume restarts it;
		/// errors from the player are swallowed.
		/// </summary>
		protected override void OnPause()
		{
			base.OnPause();
			try
			{
				if (MainActivity.boolMusicOn == true)
				{
					MainActivity.mediaBackgroundMusic.Pause();
				}
			}
			catch { }
		}

		protected override void OnResume()
		{
			base.OnResume();
			try
			{
				if (MainActivity.boolMusicOn == true)
				{
					MainActivity.mediaBackgroundMusic.Start();
				}
			}
			catch { }
		}

		/// <summary>
		/// Moves to the next round, or ends the game after round eight. Both paths first wait half
		/// a second so the last animation can be seen. The method is async void, so the animation
		/// handlers that call it do not wait for it.
		/// </summary>
		private async void ResetRounds()
		{
			// The check runs before the increment, so the eighth finished round leads to the
			// interstitial and the result rather than a ninth round.
			if (intRounds == 8)
			{
				await Task.Delay(500);
				ShowInterstitial(false);
			}
			else
			{
				await Task.Delay(500);
				intRounds = intRounds + 1;
				LinearLayout msgCorrect = FindViewById<LinearLayout>(Resource.Id.layoutCorrect);
				msgCorrect.Visibility = ViewStates.Gone;

				// The Time-Turner overlay shown by TimeTurnerAsync fades out when the next round
				// starts.
				ImageView imgExplanation = FindViewById<ImageView>(Resource.Id.imageViewRemoteCluedOut);

				if (imgExplanation.Visibility == ViewStates.Visible)
				{
					ImageFadeOut(Resource.Id.imageViewRemoteCluedOut, 500);
				}

				ClearText(Resource.Id.edtScore1);
				ClearText(Resource.Id.edtScore2);
				ClearText(Resource.Id.edtScore3);
				ClearText(Resource.Id.edtScore4);
				ClearText(Resource.Id.edtScore5);
				EnableTextInput(Resource.Id.edtScore1, true);
				EnableTextInput(Resource.Id.edtScore2, true);
				EnableTextInput(Resource.Id.edtScore3, true);
				EnableTextInput(Resource.Id.edtScore4, true);
				EnableTextInput(Resource.Id.edtScore5, true);

				// The choice row stays hidden until the clue is tapped again.
				LinearLayout lytChoices = FindViewById<LinearLayout>(Resource.Id.layoutChoicesRemote);
				lytChoices.Visibility = ViewStates.Gone;

				ImageView imgLocation1 = FindViewById<ImageView>(Resource.Id.imageViewRemote1);
				ImageView imgLocation2 = FindViewById<ImageView>(Resource.Id.imageViewRemote2);
				ImageView imgLocation3 = FindViewById<ImageView>(Resource.Id.imageViewRemote3);

				// Undoes the greying a split applied in the previous round.
				imgLocation1.Enabled = true;
				imgLocation2.Enabled = true;
				imgLocation3.Enabled = true;
				imgLocation1.Alpha = 1F;
				imgLocation2.Alpha = 1F;
				imgLocation3.Alpha = 1F;
				CheckCharmCount(); // Charms used last round come back

				FadeInImage(Resource.Id.imgClueExclamationRemote, 0);

				TextView tboxInstructions2 = FindViewById<TextView>(Resource.Id.tboxRemoteHint2);
				tboxInstructions2.Visibility = ViewStates.Gone;

				TextView tboxInstructions = FindViewById<TextView>(Resource.Id.tboxRemoteHint);
				tboxInstructions.Visibility = ViewStates.Visible;

				TextView tboxRound = FindViewById<TextView>(Resource.Id.tboxRemoteTitle);
				tboxRound.Text = "Round " + intRounds.ToString() + " of 8";

				// Reopens input; FadeInImage on the clue marker does the same when its fade ends.
				boolButtonsEnabled = true;
			}
		}

		private void ClearText(int t)
		{
			EditText tb = FindViewById<EditText>(t);
			tb.Text = "";
		}

		private void EnableTextInput(int i, bool b)
		{
			EditText edt = FindViewById<EditText>(i);
			edt.Enabled = b;
		}
		#endregion

		/// <summary>
		/// Back asks to forfeit only while input is open. It does nothing during animations, and
		/// nothing after the result screen has closed the gate.
		/// </summary>
		public override void OnBackPressed()
		{
			if (boolButtonsEnabled == true)
			{
				ExitPrompt();
			}
		}

		/// <summary>
		/// Shows a dialog with a title, a message and a Close button that only dismisses it.
		/// </summary>
		private void ShowPopup(string title, string thingToDisplay)
		{
			Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.AlertDialogTheme);
			alert.SetTitle(title);
			alert.SetMessage(thingToDisplay);
			alert.SetNegativeButton("Close", (senderAlert, args) =>
			{
			});
			Dialog alert_dialog = alert.Create();
			alert_dialog.Show();
		}

		#region Powerups
		/// <summary>
		/// Spends a Time-Turner to replay the previous round, or offers to buy one when none are
		/// left. The purchase offer needs a price lookup, so it appears only when
		/// MainActivity.boolOnline is set.
		/// </summary>
		private async Task TimeTurnerAsync()
		{
			if (MainActivity.intCharms[0] == 0)
			{
				if (MainActivity.boolOnline == true)
				{
					RiceRace.Billing billing = new RiceRace.Billing();
					string strPrice = await billing.PurchaseGetPrice("pmg_single_charm");

					Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.AlertDialogTheme);
					alert.SetTitle("Acquire Charm");
					alert.SetMessage("You are out of Time-Turner charms. Would you like to purchase one for " + strPrice + "?");
					// A successful purchase adds one charm, saves the counts and re-enables the
					// three charm buttons.
					alert.SetPositiveButton("Confirm", async (senderAlert, args) =>
					{
						bool itemPurchased = await billing.PurchaseItemAsync("pmg_single_charm", true);

						if (itemPurchased == true)
						{
							MainActivity.intCharms[0] = MainActivity.intCharms[0] + 1;
							MainActivity.SaveCharms();
							CheckCharmCount();

							ShowPopup("Success", "You have 1 Time-Turner ready for use!");
						}
					});
					alert.SetNegativeButton("Cancel", (senderAlert, args) =>
					{

					});
					Dialog alert_dialog = alert.Create();
					alert_dialog.Show();
				}
				else
				{
					ShowPopup("Internet Required", "Please check your connection settings and try again.");
				}
			}
			else
			{
				// Allowed only after round one, after a missed choice and with no split active.
				// Trace: a miss in round 3 has already moved the title to round 4; the charm
				// lowers it to 3, and the next ResetRounds raises it to 4 again, so one extra
				// round is played.
				if (intRounds > 1 && boolLastRoundWasHit == false && bool5050 == false)
				{
					PlaySound(FXPowerup, 1F, 0);
					ImageView btnPowerUpTimeTurner = FindViewById<ImageView>(Resource.Id.imgPowerTimeTurner);
					ImageFadeIn(Resource.Id.imageViewRemoteCluedOut, 0);
					btnPowerUpTimeTurner.Enabled = false;
					intRounds--;
					TextView tboxRound = FindViewById<TextView>(Resource.Id.tboxRemoteTitle);
					tboxRound.Text = "Round " + intRounds.ToString() + " of 8";

					// If the missed round used a split, a new split is set up at a fresh random
					// position without spending a Guidance charm.
					if (boolLastRoundWasSplit == true)
					{
						bool5050 = true;

						Random R = new Random();
						intHiddenLocation = R.Next(1, 4);
						ImageFadeIn(Resource.Id.imageViewCrossoutRemote, 0);

						ImageView imgLocation1 = FindViewById<ImageView>(Resource.Id.imageViewRemote1);
						ImageView imgLocation2 = FindViewById<ImageView>(Resource.Id.imageViewRemote2);
						ImageView imgLocation3 = FindViewById<ImageView>(Resource.Id.imageViewRemote3);

						if (intHiddenLocation == 1)
						{
							imgLocation1.Enabled = false;
							imgLocation1.Alpha = 0.2F;
						}
						if (intHiddenLocation == 2)
						{
							imgLocation2.Enabled = false;
							imgLocation2.Alpha = 0.2F;
						}
						if (intHiddenLocation == 3)
						{
							imgLocation3.Enabled = false;
							imgLocation3.Alpha = 0.2F;
						}
					}

					// The charm is spent only when its effect was applied; a tap that fails the
					// check above costs nothing.
					MainActivity.intCharms[0]--;
					MainActivity.SaveCharms();
				}
			}
		}

		/// <summary>
		/// Spends a Guidance charm to grey out one of the three positions for this round, or offers
		/// to buy one when none are left.
		/// </summary>
		private async Task FiftyFiftyAsync()
		{
			if (MainActivity.intCharms[1] == 0)
			{
				if (MainActivity.boolOnline == true)
				{
					RiceRace.Billing billing = new RiceRace.Billing();
					string strPrice = await billing.PurchaseGetPrice("pmg_single_charm");

					Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.AlertDialogTheme);
					alert.SetTitle("Acquire Charm");
					alert.SetMessage("You are out of Guidance charms. Would you like to purchase one for " + strPrice + "?");
					alert.SetPositiveButton("Confirm", async (senderAlert, args) =>
					{
						bool itemPurchased = await billing.PurchaseItemAsync("pmg_single_charm", true);

						if (itemPurchased == true)
						{
							MainActivity.intCharms[1] = MainActivity.intCharms[1] + 1;
							MainActivity.SaveCharms();
							CheckCharmCount();

							ShowPopup("Success", "You have 1 Guidance Charm ready for use!");
						}
					});
					alert.SetNegativeButton("Cancel", (senderAlert, args) =>
					{

					});
					Dialog alert_dialog = alert.Create();
					alert_dialog.Show();
				}
				else
				{
					ShowPopup("Internet Required", "Please check your connection settings and try again.");
				}
			}
			else if (bool5050 == false) // One split a round; a Time-Turner may have restored it already
			{
				ImageView btnPowerUp5050 = FindViewById<ImageView>(Resource.Id.imgPower5050);
				// The button stays disabled until CheckCharmCount runs at the next round.
				btnPowerUp5050.Enabled = false;
				PlaySound(FXPowerup, 1F, 0);
				// From here, CheckAnswer settles the round by a coin flip between the tapped
				// position and the other one still open.
				bool5050 = true;
				ImageView imgPowerTimeTurner = FindViewById<ImageView>(Resource.Id.imgPowerTimeTurner);
				// The Time-Turner button is dimmed while the split is active, because
				// TimeTurnerAsync refuses to act while bool5050 is set.
				imgPowerTimeTurner.Alpha = 0.5F;
				ImageFadeIn(Resource.Id.imageViewCrossoutRemote, 0);

				Random R = new Random();
				// Next(1, 4) picks the greyed-out position, 1 to 3, and that slot is disabled and
				// drawn at 20 percent opacity.
				intHiddenLocation = R.Next(1, 4);

				ImageView imgLocation1 = FindViewById<ImageView>(Resource.Id.imageViewRemote1);
				ImageView imgLocation2 = FindViewById<ImageView>(Resource.Id.imageViewRemote2);
				ImageView imgLocation3 = FindViewById<ImageView>(Resource.Id.imageViewRemote3);

				if (intHiddenLocation == 1)
				{
					imgLocation1.Enabled = false;
					imgLocation1.Alpha = 0.2F;
				}
				if (intHiddenLocation == 2)
				{
					imgLocation2.Enabled = false;
					imgLocation2.Alpha = 0.2F;
				}
				if (intHiddenLocation == 3)
				{
					imgLocation3.Enabled = false;
					imgLocation3.Alpha = 0.2F;
				}

				MainActivity.intCharms[1]--;
				MainActivity.SaveCharms();
			}
		}

		/// <summary>
		/// Spends an Abundance charm to double the final points, or offers to buy one when none are
		/// left.
		/// </summary>
		private async Task DoubleUpAsync()
		{
			if (MainActivity.intCharms[2] == 0)
			{
				if (MainActivity.boolOnline == true)
				{
					RiceRace.Billing billing = new RiceRace.Billing();
					string strPrice = await billing.PurchaseGetPrice("pmg_single_charm");

					Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.AlertDialogTheme);
					alert.SetTitle("Acquire Charm");
					alert.SetMessage("You are out of Abundance charms. Would you like to purchase one for " + strPrice + "?");
					alert.SetPositiveButton("Confirm", async (senderAlert, args) =>
					{
						bool itemPurchased = await billing.PurchaseItemAsync("pmg_single_charm", true);

						if (itemPurchased == true)
						{
							MainActivity.intCharms[2] = MainActivity.intCharms[2] + 1;
							MainActivity.SaveCharms();
							CheckCharmCount();

							ShowPopup("Success", "You have 1 Abundance Charm ready for use!");
						}
					});
					alert.SetNegativeButton("Cancel", (senderAlert, args) =>
					{

					});
					Dialog alert_dialog = alert.Create();
					alert_dialog.Show();
				}
				else
				{
					ShowPopup("Internet Required", "Please check your connection settings and try again.");
				}
			}
			else
			{
				ImageView btnPowerUpDoubleUp = FindViewById<ImageView>(Resource.Id.imgPowerDoubleUp);
				btnPowerUpDoubleUp.Enabled = false;
				// Stays set for the rest of the game; ShowResult checks it once.
				boolDoubleUp = true;
				ImageFadeIn(Resource.Id.imageViewPowerUpDoubleUp, 0);
				PlaySound(FXPowerup, 1F, 0);

				MainActivity.intCharms[2]--;
				MainActivity.SaveCharms();
			}

		}

		/// <summary>
		/// This re-enables all three power-up buttons; a charm used in a round stays disabled
		/// until the next round calls it.
		/// </summary>
		private void CheckCharmCount()
		{
			ImageView imgPowerTimeTurner = FindViewById<ImageView>(Resource.Id.imgPowerTimeTurner);
			ImageView imgPower5050 = FindViewById<ImageView>(Resource.Id.imgPower5050);
			ImageView imgPowerDoubleUp = FindViewById<ImageView>(Resource.Id.imgPowerDoubleUp);

			imgPowerTimeTurner.Enabled = imgPower5050.Enabled = imgPowerDoubleUp.Enabled = true;
		}

		#endregion
		#region Exits
		/// <summary>
		/// Confirms a forfeit. Confirming calls ShowInterstitial with leaving set, which leads to
		/// the main menu instead of the result.
		/// </summary>
		private void ExitPrompt()
		{
			Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.AlertDialogTheme);
			alert.SetTitle("Leave Game");
			alert.SetMessage("Are you sure you want to forfeit? All points for this game will be lost.");
			alert.SetPositiveButton("Exit", (senderAlert, args) =>
			{
				ShowInterstitial(true);
			});
			alert.SetNegativeButton("Cancel", (senderAlert, args) =>
			{

			});
			Dialog alert_dialog = alert.Create();
			alert_dialog.Show();
		}

		/// <summary>
		/// Stops the shared music if it was on, starts MainActivity with the NewTask flag and
		/// finishes this activity.
		/// </summary>
		private void ExitToMainMenu()
		{
			if (MainActivity.boolMusicOn == true)
			{
				try
				{
					MainActivity.mediaBackgroundMusic.Stop();
				}
				catch { }
			}

			Intent i = new Intent(this, typeof(MainActivity));
			i.SetFlags(ActivityFlags.NewTask);
			this.StartActivity(i);
			Finish();
		}
		#endregion
		#region Animations

		/// <summary>
		/// Opens input for the first clue tap.
		/// </summary>
		private void AnimationFirstEntry()
		{
			boolButtonsEnabled = true;
		}

		/// <summary>
		/// Starts an endless smoke animation: RepeatCount -1 repeats it forever, and Reverse plays
		/// every other pass backwards.
		/// </summary>
		private void SmokeAnimation()
		{
			RunOnUiThread(() =>
			{
				ImageView imageView = FindViewById<ImageView>(Resource.Id.imgSmokeRemote);
				Animation animBlur = AnimationUtils.LoadAnimation(this, Resource.Animation.blurandslideout);
				animBlur.RepeatMode = RepeatMode.Reverse;
				animBlur.RepeatCount = -1;
				imageView.StartAnimation(animBlur);
				animBlur.AnimationEnd += delegate
				{
				};
			});
		}

		/// <summary>
		/// Starts the star's rotation with the same endless, reversing repeat as the smoke.
		/// </summary>
		private void StarAnimation()
		{
			RunOnUiThread(() =>
			{
				ImageView imgSpinner = FindViewById<ImageView>(Resource.Id.imgLargeStarSpinning);
				Animation animBlur = AnimationUtils.LoadAnimation(this, Resource.Animation.rotateforever);
				animBlur.RepeatMode = RepeatMode.Reverse;
				animBlur.RepeatCount = -1;
				imgSpinner.StartAnimation(animBlur);
				animBlur.AnimationEnd += delegate
				{
				};
			});
		}

		/// <summary>
		/// Makes the view visible and fades it from transparent to opaque over 500 ms, starting
		/// after offset ms; FillAfter keeps the final frame.
		/// </summary>
		private void ImageFadeIn(int view, int offset)
		{
			ImageView img = FindViewById<ImageView>(view);
			AlphaAnimation anim = new AlphaAnimation(0F, 1F);
			anim.Duration = 500;
			anim.StartOffset = offset;
			anim.FillAfter = true;
			img.Visibility = ViewStates.Visible;
			img.StartAnimation(anim);
		}

		/// <summary>
		/// Marks the view invisible and plays the slide-out animation after delay ms.
		/// </summary>
		private void ImageFadeOut(int input, int delay)
		{
			ImageView img = FindViewById<ImageView>(input);
			Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.rightslideout);
			anim.StartOffset = delay;
			img.Visibility = ViewStates.Invisible;
			img.StartAnimation(anim);
		}

		/// <summary>
		/// Marks the layout invisible and plays the slide-out animation after offset ms, keeping
		/// its final frame.
		/// </summary>
		private void FadeOutLayout(int view, int offset)
		{
			LinearLayout layout = FindViewById<LinearLayout>(view);
			Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.rightslideout);
			anim.StartOffset = offset;
			anim.FillAfter = true;
			layout.Visibility = ViewStates.Invisible;
			layout.StartAnimation(anim);
		}

		/// <summary>
		/// Sets the layout to Gone so it takes no space, and plays the left slide-out animation
		/// after offset ms.
		/// </summary>
		private void SlideOutLayout(int view, int offset)
		{
			LinearLayout layout = FindViewById<LinearLayout>(view);
			Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.leftslideout);
			anim.StartOffset = offset;
			anim.FillAfter = true;
			layout.Visibility = ViewStates.Gone;
			layout.StartAnimation(anim);
		}

		/// <summary>
		/// Slides the image in after offset ms; when enableButtons is true, input reopens as soon
		/// as this animation ends.
		/// </summary>
		private void SlideInImage(int view, int offset, bool enableButtons)
		{
			ImageView img = FindViewById<ImageView>(view);
			Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.leftslidein);
			anim.StartOffset = offset;
			anim.FillAfter = true;
			img.StartAnimation(anim);
			anim.AnimationEnd += delegate
			{
				if (enableButtons == true)
				{
					boolButtonsEnabled = true;
				}
			};
		}

		/// <summary>
		/// Shows the layout with a fade-in and reopens input when the fade ends.
		/// </summary>
		private void FadeInLayout(int view, int offset)
		{
			LinearLayout layout = FindViewById<LinearLayout>(view);
			Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.fadein);
			anim.StartTime = offset;
			anim.FillAfter = true;
			layout.Visibility = ViewStates.Visible;
			layout.StartAnimation(anim);
			anim.AnimationEnd += delegate
			{
				boolButtonsEnabled = true;
			};
		}

		/// <summary>
		/// Fades the view from opaque to transparent over 500 ms and marks it Gone.
		/// </summary>
		private void FadeOutImage(int view, int offset)
		{
			ImageView img = FindViewById<ImageView>(view);
			AlphaAnimation anim = new AlphaAnimation(1F, 0F);
			anim.Duration = 500;
			anim.StartOffset = offset;
			anim.FillAfter = true;
			img.Visibility = ViewStates.Gone;
			img.StartAnimation(anim);
		}

		/// <summary>
		/// Fades the view in over 500 ms and reopens input when the fade ends; ResetRounds relies
		/// on this for the clue marker.
		/// </summary>
		private void FadeInImage(int view, int offset)
		{
			ImageView img = FindViewById<ImageView>(view);
			AlphaAnimation anim = new AlphaAnimation(0F, 1F);
			anim.Duration = 500;
			anim.StartTime = offset;
			anim.FillAfter = true;
			img.Visibility = ViewStates.Visible;
			img.StartAnimation(anim);
			anim.AnimationEnd += delegate
			{
				boolButtonsEnabled = true;
			};
		}

		/// <summary>
		/// Maps the answer position, 1 to 3, to its glow view and spins it; the end handler closes
		/// the Correct banner and advances the round.
		/// </summary>
		private void GlowSpinAnimation(int answer)
		{
			int img = 0;
			if (answer == 1)
			{
				img = Resource.Id.imgGlowSpinRemote1;
			}
			if (answer == 2)
			{
				img = Resource.Id.imgGlowSpinRemote2;
			}
			if (answer == 3)
			{
				img = Resource.Id.imgGlowSpinRemote3;
			}

			ImageView GlowSpin = FindViewById<ImageView>(img);
			GlowSpin.Visibility = ViewStates.Visible;
			Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.spinglow);
			GlowSpin.StartAnimation(anim);
			anim.AnimationEnd += delegate
			{
				LinearLayout msgCorrect = FindViewById<LinearLayout>(Resource.Id.layoutCorrect);
				msgCorrect.Visibility = ViewStates.Gone;
				GlowSpin.Visibility = ViewStates.Invisible;
				ResetRounds();
			};
		}

		/// <summary>
		/// Hides all three sparkles, plays the scale-up on the one at the answer position, and
		/// hides that one again when the animation ends.
		/// </summary>
		private void SparkleAnimation(int answer)
		{
			int imgSparkle = 0;

			ImageView imgSparkleTop = FindViewById<ImageView>(Resource.Id.imgSparkle);
			ImageView imgSparkleMid = FindViewById<ImageView>(Resource.Id.imgSparkleMid);
			ImageView imgSparkleLow = FindViewById<ImageView>(Resource.Id.imgSparkleLow);

			imgSparkleMid.Visibility = imgSparkleLow.Visibility = imgSparkleTop.Visibility = ViewStates.Invisible;

			if (answer == 1)
			{
				imgSparkle = Resource.Id.imgSparkle;
			}
			if (answer == 2)
			{
				imgSparkle = Resource.Id.imgSparkleMid;
			}
			if (answer == 3)
			{
				imgSparkle = Resource.Id.imgSparkleLow;
			}

			ImageView Sparkle = FindViewById<ImageView>(imgSparkle);

			Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.scaleup);
			Sparkle.Visibility = ViewStates.Visible;
			Sparkle.StartAnimation(anim);
			anim.AnimationEnd += delegate
			{
				Sparkle.Visibility = ViewStates.Invisible;
			};
		}

		/// <summary>
		/// Plays the fail animation on the given view and advances the round when it ends.
		/// </summary>
		private void AttentionAnimation(int img)
		{
			ImageView img1 = FindViewById<ImageView>(img);
			Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.buttonfail);
			img1.StartAnimation(anim);
			anim.AnimationEnd += delegate
			{
				ResetRounds();
			};
		}

		/// <summary>
		/// Fades in the result checklist over 3000 ms; the two score lines share a second fade that
		/// keeps its default length.
		/// </summary>
		private void FadeInResult()
		{
			ImageView imgCheckList = FindViewById<ImageView>(Resource.Id.imageViewRemoteChecklist);
			Animation anim = AnimationUtils.LoadAnimation(this, Resource.Animation.fadein);
			anim.Duration = 3000;
			LinearLayout lyt = FindViewById<LinearLayout>(Resource.Id.layoutRemoteMultiLine2);
			LinearLayout lyt2 = FindViewById<LinearLayout>(Resource.Id.layoutRemoteMultiLine3);
			Animation anim2 = AnimationUtils.LoadAnimation(this, Resource.Animation.fadein);
			imgCheckList.StartAnimation(anim);
			lyt.StartAnimation(anim2);
			lyt2.StartAnimation(anim2);
		}
		#endregion

		#region Ads
		/// <summary>
		/// Starts loading the interstitial unless one is already held; test mode swaps in a
		/// different ad unit id. The loaded ad arrives through the listener's AdLoaded event.
		/// </summary>
		private void CallInterstitial()
		{
			if (_adInterstitial != null)
			{
				return;
			}

			AdRequest adRequest = new AdRequest.Builder().Build();

			string adId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

			if (MainActivity.testModeAds == true)
			{
				adId = "ca-app-pub-3940256099942544/1033173712";
			}

			Android.Gms.Ads.Hack.InterstitialAd.Load(this, adId, adRequest, interstitialListener);

			interstitialListener.AdLoaded += () =>
			{
				_adInterstitial = interstitialListener.adInterstitial;
			};
		}

		/// <summary>
		/// Shows the interstitial and then continues, to the main menu when leaving is true and to
		/// the result screen otherwise. Every path reaches that continuation: after the ad closes,
		/// or at once when ads are removed, no ad is loaded, or showing the ad throws.
		/// </summary>
		public void ShowInterstitial(bool leaving)
		{
			if (MainActivity.boolRemoveAds == false)
			{
				try
				{
					if (this._adInterstitial != null)
					{
						FSCallback fsc = new FSCallback();
						_adInterstitial.FullScreenContentCallback = fsc;
						fsc.AdClosed += () =>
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

		/// <summary>
		/// Loads a rewarded ad unless a reward has already been paid. The watch-video row stays
		/// hidden, showing 'Loading...', until AdLoaded fires; that stores the ad and reveals the
		/// offer. A load that throws leaves the row hidden.
		/// </summary>
		private void CallRewarded()
		{
			if (boolRewardGiven == false)
			{
				LinearLayout layoutWatchVideo = FindViewById<LinearLayout>(Resource.Id.layoutRemoteUnlockVideo);
				layoutWatchVideo.Visibility = ViewStates.Gone;
				TextView textWatchVideo = FindViewById<TextView>(Resource.Id.tboxDoublePointsRemote);
				textWatchVideo.Text = "Loading...";
				ImageView imgWatchVideo = FindViewById<ImageView>(Resource.Id.imgWatchVideo);
				imgWatchVideo.Visibility = ViewStates.Gone;

				_rewardedAd = null;
				boolRewardGiven = false;

				try
				{
					string adId = "YOUR_REWARDED_AD_UNIT_ID";

					if (MainActivity.testModeAds == true)
					{
						adId = "ca-app-pub-3940256099942544/5224354917";
					}

					AdRequest adRequest = new AdRequest.Builder().Build();
					rewardedVidListener = new RewardedVidListenerCustom();
					Android.Gms.Ads.Hack.RewardedAd.Load(this, adId, adRequest, rewardedVidListener);
					rewardedVidListener.AdLoaded += () =>
					{
						_rewardedAd = rewardedVidListener.adRewarded;
						layoutWatchVideo.Visibility = ViewStates.Visible;
						textWatchVideo.Text = "Double your total points";
						imgWatchVideo.Visibility = ViewStates.Visible;
					};
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Shows the rewarded ad if one is loaded. Earning the reward calls OnRewarded, and closing
		/// the ad drops it and calls CallRewarded, which does nothing once a reward has been paid.
		/// With no ad loaded, it starts a load and asks the player to try later.
		/// </summary>
		private void ShowRewarded()
		{
			try
			{
				if (_rewardedAd != null)
				{
					RewardedVideoRewardListener rewardListener = new RewardedVideoRewardListener();
					rewardListener.OnRewarded += () =>
					{
						OnRewarded();
					};
					FSCallback fsc = new FSCallback();
					_rewardedAd.FullScreenContentCallback = fsc;
					fsc.AdClosed += () =>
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
		/// Pays a bonus equal to intFinalPoints, so after ShowResult it matches the game's total; a
		/// 350-point game adds another 350. It also hides the watch button and plays the reward
		/// sound, and boolRewardGiven stops any further loads.
		/// </summary>
		public void OnRewarded()
		{
			Toast.MakeText(this, intFinalPoints.ToString() + " Bonus Points awarded!", ToastLength.Long).Show();
			LinearLayout layoutWatchVideo = FindViewById<LinearLayout>(Resource.Id.layoutRemoteUnlockVideo);
			TextView textWatchVideo = FindViewById<TextView>(Resource.Id.tboxDoublePointsRemote);
			textWatchVideo.Text = intFinalPoints.ToString() + " Bonus Points awarded!";
			ImageView imgWatchVideo = FindViewById<ImageView>(Resource.Id.imgWatchVideo);
			imgWatchVideo.Visibility = ViewStates.Gone;

			MainActivity.UpdatePoints(intFinalPoints);
			PlaySound(FXReward, 1F, 0);
			_rewardedAd = null;
			boolRewardGiven = true;
		}
		#endregion
		#region Results
		/// <summary>
		/// Computes and displays the game's points, adds them to the player's total and saves the
		/// score. With a 1x multiplier, score 4 gives 50 + 200 = 250 plus (4 - 3) x 100, so 350;
		/// score 5 gives 50 + 250 + 200 + 500 = 1000.
		/// </summary>
		private void ShowResult()
		{
			TextView tboxPointsCorrect = FindViewById<TextView>(Resource.Id.tboxScoreCorrectPoints);
			TextView tboxPointsStreak = FindViewById<TextView>(Resource.Id.tboxScorePentaPoints);
			TextView tboxPointsMult = FindViewById<TextView>(Resource.Id.tboxScoreMultplierPoints);
			TextView tboxMultiplier = FindViewById<TextView>(Resource.Id.tboxScoreMultplier);
			TextView tboxPointsTotal = FindViewById<TextView>(Resource.Id.tboxRemoteTotalPoints);
			TextView tboxPointsFiveBonus = FindViewById<TextView>(Resource.Id.tboxScoreFiveBonus);
			TextView tboxScore = FindViewById<TextView>(Resource.Id.tboxRemoteScore);
			// Input stays closed, so back and the choice buttons stop responding on the result
			// screen.
			boolButtonsEnabled = false;
			bool boolFull = false;

			tboxScore.Text = "FINAL SCORE:  " + intScore.ToString();

			int pointsGiven = 50 + (50 * intScore);
			tboxPointsCorrect.Text = "+50";
			tboxPointsMult.Text = "+" + (50 * intScore).ToString();

			// boolFull, true only above three hits, is passed to MainActivity.CheckChallenges.
			if (intScore > 3)
			{
				boolFull = true;
				tboxPointsStreak.Text = "+" + ((intScore - 3) * 100).ToString();
				pointsGiven = pointsGiven + ((intScore - 3) * 100);
			}

			//Bonus
			if (intScore == 5)
			{
				tboxPointsFiveBonus.Text = "+500";
				pointsGiven = pointsGiven + 500;
			}

			// Abundance replaces the player's multiplier with a flat 2x. Otherwise the int cast
			// truncates the product with dblMultiplier toward zero, so 250 at 1.25x gives 312.
			if (boolDoubleUp == true)
			{
				tboxMultiplier.Text = "2x";
				pointsGiven = pointsGiven * 2;
			}
			else
			{
				tboxMultiplier.Text = MainActivity.dblMultiplier.ToString() + "x";
				pointsGiven = (int)(pointsGiven * MainActivity.dblMultiplier);
			}

			tboxPointsTotal.Text = pointsGiven.ToString();

			RelativeLayout layoutScore = FindViewById<RelativeLayout>(Resource.Id.layoutRemoteMultLineMain);
			layoutScore.Visibility = ViewStates.Visible;

			FadeInResult();
			PlaySound(FXReward, 1F, 0);

			MainActivity.UpdatePoints(pointsGiven);
			SaveScoreData(intScore, pointsGiven);

			// Stored for OnRewarded, which pays the same amount again.
			intFinalPoints = pointsGiven;

			MainActivity.CheckChallenges(boolFull, DateTime.Now);
		}

		/// <summary>
		/// Writes to the 'Scores' preferences. The running points total and the history string are
		/// updated only while online, and Commit writes the edits at once.
		/// </summary>
		public static void SaveScoreData(int score, int points)
		{
			ISharedPreferences sharedPreferences = Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
			ISharedPreferencesEditor editor = sharedPreferences.Edit();

			// The top score is written only when it beats the stored value.
			if (score > sharedPreferences.GetInt("TopScoreRemote", 0))
			{
				editor.PutInt("TopScoreRemote", score);
			}

			if (MainActivity.boolOnline == true)
			{
				editor.PutInt("TotalPointsRemote", sharedPreferences.GetInt("TotalPointsRemote", 0) + points);
				// Each game appends '~RE' and its points, so a first save of 350 gives 'History:
				// ~RE350'.
				editor.PutString("PointsHistory", PointsHistory() + "~RE" + points.ToString());
			}
			editor.Commit();
		}

		/// <summary>
		/// Returns the stored history, or 'History: ' when none has been saved yet.
		/// </summary>
		private static string PointsHistory()
		{
			ISharedPreferences sharedPreferences = Application.Context.GetSharedPreferences("Scores", FileCreationMode.Private);
			return sharedPreferences.GetString("PointsHistory", "History: ");
		}
		#endregion


		/// <summary>
		/// Shows an error dialog that offers to report the exception or to close. The 100 points
		/// are credited when the dialog is shown, whichever button is chosen afterwards.
		/// </summary>
		private void exceptionCatcher(Exception e, int intErrorMethod)
		{
			Android.App.AlertDialog.Builder alert = new AlertDialog.Builder(this, Resource.Style.AlertDialogTheme);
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
			Dialog alert_dialog = alert.Create();
			alert_dialog.Show();
			MainActivity.UpdatePoints(100);
		}

		/// <summary>
		/// Builds a send intent with the exception text, intErrorMethod and the app version, typed
		/// message/rfc822 so that mail apps handle it, then returns to the main menu.
		/// </summary>
		private void sendErrorMessage(Exception e, int intErrorMethod)
		{
			var emailIntent = new Intent(Intent.ActionSend);
			emailIntent.PutExtra(Intent.ExtraEmail, new String[] { "support@minigames.example" });
			emailIntent.PutExtra(Intent.ExtraSubject, "PMG Error Report");

			string strEmailText = "Error report for 'Psychic Mini Games' on Android. v " + MainActivity.strCurrentVersion + System.Environment.NewLine + System.Environment.NewLine;
			strEmailText = strEmailText + "Thank you for helping us improve. Please take a moment to tell us what you were doing in the app when the problem occurred." + System.Environment.NewLine + System.Environment.NewLine;
			strEmailText = strEmailText + "When the problem occurred I was: " + System.Environment.NewLine + System.Environment.NewLine;
			strEmailText = strEmailText + "The error generated was: " + e + ": (1." + intErrorMethod.ToString() + "in V." + MainActivity.strCurrentVersion;
			emailIntent.PutExtra(Intent.ExtraText, strEmailText);
			emailIntent.SetType("message/rfc822");
			StartActivity(emailIntent);

			ExitToMainMenu();
		}
	}
}
