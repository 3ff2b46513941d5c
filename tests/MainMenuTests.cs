/*
 * Drives the main menu of the app through a simulated device, one scenario per test. The scenarios
 * cover the name prompt, game selection, settings, reset, contact, the store-status load,
 * challenges, charms, the Back key, the rating prompt and the daily streak. Each test starts from
 * a fresh install, through App.Start or Reopen, which seeds stored preferences before App.Open
 * launches the menu. Tests act through the Tap, Press and Device helpers and then check visible
 * views, dialog titles, handed-off intents and the saved preferences. Every test ends by asserting
 * that the device recorded no errors.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;
using Android_PsychicMiniGames;
using Xunit;

public class MainMenuTests
{

    /// <summary>
    /// Writes one value into the named preference file and commits it at once, so the app reads it
    /// on its next open. Ints and bools get their typed setters, and any other value must be a
    /// string or the cast throws.
    /// </summary>
    static void Seed(string strFile, string strKey, object value)
    {
        var editor = App.Prefs(strFile).Edit();
        if (value is int i) editor.PutInt(strKey, i);
        else if (value is bool b) editor.PutBoolean(strKey, b);
        else editor.PutString(strKey, (string)value);
        editor.Commit();
    }

    // A player who has used the app before: storage as earlier runs left it, name already given.
    static void Reopen(params (string File, string Key, object Value)[] prior)
    {
        // Installing first wipes the storage, so only the defaults below and the given pairs are
        // present. These defaults stop the name prompt and the first-game challenge popup from
        // covering the menu.
        App.Install();
        Seed("Options", "AskedNameInitial", true);
        Seed("ID", "name", "Ann");
        Seed("ID", "uniqueID", "Ann0101");
        Seed("Challenges", "FirstGame", true);
        Seed("Challenges", "shownboolCH_FirstGame", true);
        // The given pairs are written after the defaults, so a test can override any of them.
        foreach (var p in prior) Seed(p.File, p.Key, p.Value);
        App.Open();
    }

    /// <summary>
    /// Each of these reads view or dialog state through Device.Run rather than touching the views
    /// directly from the test.
    /// </summary>
    static bool Shown(string strId) => Device.Run(() => Device.Find(strId).Visibility == ViewStates.Visible);
    static float Alpha(string strId) => Device.Run(() => Device.Find(strId).Alpha);
    static bool Checked(string strId) => Device.Run(() => ((CompoundButton)Device.Find(strId)).Checked);
    /// <summary>
    /// Null when no dialog is showing or the dialog has no title, so tests can assert that no
    /// dialog is open.
    /// </summary>
    static string Title => Device.Run(() => Device.ShowingDialog?.Title?.Trim());
    /// <summary>
    /// Last throws if nothing has been handed off yet, which fails the test instead of comparing
    /// against a missing value.
    /// </summary>
    static string LastHandedOff => Device.Run(() => Device.HandedOff.Last().Data?.ToString());

    static void Tap(params string[] ids)
    {
        foreach (var id in ids)
        {
            Assert.True(Device.Tap(id), "could not tap " + id);
            // A short idle after each tap lets the UI settle before the next tap or assertion.
            Device.Idle(50);
        }
    }

    static void Press(string strLabel)
    {
        Assert.True(Device.Press(strLabel), "no button " + strLabel);
        Device.Idle(50);
    }

    /// <summary>
    /// Records a finished game by calling the challenge check directly with the current time,
    /// without going through a game screen.
    /// </summary>
    static void PlayAGame(bool boolBetterThanOdds = false) =>
        Device.Run(() => MainActivity.CheckChallenges(boolBetterThanOdds, DateTime.Now));

    /// <summary>
    /// Builds the month-first invariant form that the streak tests seed as LastGame. For example,
    /// Day(1) is yesterday and Day(0) is today.
    /// </summary>
    static string Day(int intDaysAgo) => DateTime.Now.AddDays(-intDaysAgo).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

    static string MultiplierAfterRelaunch()
    {
        // Reopening makes the menu reload the stored streak before the multiplier is read from the
        // bonus points panel.
        App.Open();
        Tap("imageBonusMenu", "btnChallenges");
        return App.Text("tboxMultiplierValue");
    }

    [Fact]
    public void FirstStartAsksTheNameOnceAndTheNameChangeAsksAgain()
    {
        App.Install();
        App.Open();
        Assert.True(Shown("popupSetYourName"));
        Assert.True(Device.Type("tboxName", "Ann"));
        Assert.True(Device.Done("tboxName"));
        Device.Idle(50);
        Assert.False(Shown("popupSetYourName"));
        Assert.Equal("Ann", App.Prefs("ID").GetString("name", null));
        string strId = App.Prefs("ID").GetString("uniqueID", "");
        // The unique ID starts with the name, and it is kept so the rename below can be checked
        // against it.
        Assert.StartsWith("Ann", strId);

        App.Open();
        Assert.False(Shown("popupSetYourName"));

        Tap("imageSettings", "btnReturnInfoNameChange");
        Assert.True(Shown("popupSetYourName"));
        Assert.Equal("Ann", App.Text("tboxName"));
        Assert.True(Device.Type("tboxName", "Bob"));
        Tap("btnPopupNameClose");
        Assert.False(Shown("popupSetYourName"));
        Assert.Equal("Bob", App.Prefs("ID").GetString("name", null));
        // Renaming changes only the name and leaves the unique ID as it was first generated.
        Assert.Equal(strId, App.Prefs("ID").GetString("uniqueID", null));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void NamePromptHoldsTheMenuSavesAnonymousWhenEmptyAndCutsLongNames()
    {
        App.Install();
        App.Open();
        // While the prompt is open, neither a tap on settings nor Back may leave the menu or open
        // a panel.
        Assert.True(Device.Tap("imageSettings"));
        Device.Back();
        Assert.True(Shown("popupSetYourName"));
        Assert.False(Shown("layoutLeftStats"));
        Assert.Empty(Device.HandedOff);

        // Closing the prompt with an empty name stores it as Anonymous.
        Tap("btnPopupNameClose");
        Assert.Equal("Anonymous", App.Prefs("ID").GetString("name", null));
        Assert.StartsWith("Anonymous", App.Prefs("ID").GetString("uniqueID", ""));

        Tap("imageSettings", "btnReturnInfoNameChange");
        Assert.True(Device.Type("tboxName", "Abcdefghijklmnopqrstuvwxyz0123"));
        Assert.True(Device.Done("tboxName"));
        // The 30 characters typed are cut to their first 25.
        Assert.Equal("Abcdefghijklmnopqrstuvwxy", App.Prefs("ID").GetString("name", null));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void GameSelectionWalksTheSixGamesWithTheirScores()
    {
        // Only some score keys are seeded, so the unseeded ones must show a dash.
        Reopen(("Scores", "TopScoreVoyance", 7), ("Scores", "TotalPointsVoyance", 120), ("Scores", "TopScoreScence", 4), ("Scores", "TotalPointsManifest", 30));
        Tap("imageLeaderboard");
        Assert.Null(Device.ShowingDialog);
        Assert.True(Shown("layoutLeftPurchase"));
        var games = new[]
        {
            ("Clairvoyance", "Use your inner eye to see the symbols in this classic clairvoyance test.", "7", "120"),
            ("Clairsentience", "Locate and clear the blocked chakras through an awareness of your own body.", "-", "-"),
            ("Clairscence", "Can your extra-sensory awareness of taste or smell identify the mystery food items?", "4", "-"),
            ("Claircognizance", "Intuitively avoid traffic obstacles in this test of inner-knowing with real-world applications!", "-", "-"),
            ("Remote Viewing", "Identify the mystery locations by recording your remote viewing impressions.", "-", "-"),
            ("Manifestation", "Influence the outcome of the random number generator.", "-", "30"),
        };
        for (int i = 0; i < games.Length; i++)
        {
            // The first game shows on entry, so the loop moves on only from the second entry.
            if (i > 0) Tap("imageNextGame");
            Assert.Equal(games[i], (App.Text("tboxGameName"), App.Text("tboxInstructions"), App.Text("tboxLastScore1"), App.Text("tboxLastScore2")));
        }
        // At the last game the Next arrow is dimmed to 0.5, and a further tap stays on the last
        // game.
        Assert.Equal(0.5f, Alpha("imageNextGame"));
        Tap("imageNextGame");
        Assert.Equal("Manifestation", App.Text("tboxGameName"));

        for (int i = games.Length - 2; i >= 0; i--)
        {
            Tap("imagePreviousGame");
            Assert.Equal(games[i].Item1, App.Text("tboxGameName"));
            // Between the two ends both arrows show at 0.9, and the Previous arrow dims again at
            // the first game.
            if (i > 0) Assert.Equal((0.9f, 0.9f), (Alpha("imagePreviousGame"), Alpha("imageNextGame")));
        }
        Assert.Equal(0.5f, Alpha("imagePreviousGame"));
        Tap("imagePreviousGame");
        Assert.Equal("Clairvoyance", App.Text("tboxGameName"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void GameSelectionWarnsWhenOfflineAndStartsOverAtTheFirstGame()
    {
        App.Start("Ann", boolOnline: false);
        Tap("imageLeaderboard");
        Assert.Equal("Device Offline", Title);
        Press("OK");
        // The selection is moved off the first game before leaving, to show that coming back
        // starts over at the first game with Previous dimmed.
        Tap("imageNextGame", "imageNextGame");
        Device.Back();
        Tap("imageLeaderboard");
        Assert.Equal("Device Offline", Title);
        Press("OK");
        Assert.Equal("Clairvoyance", App.Text("tboxGameName"));
        Assert.Equal(0.5f, Alpha("imagePreviousGame"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void SettingsTogglesFlipAreSavedAndMusicPausesAndRestarts()
    {
        App.Start();
        Assert.True(Device.Run(() => MainActivity.mediaBackgroundMusic.IsPlaying));
        Tap("imageSettings");
        // On a fresh install all three toggles start checked.
        Assert.True(Checked("toggleSoundOnOff") && Checked("toggleMusicOnOff") && Checked("toggleVibrationOnOff"));

        Tap("toggleMusicOnOff");
        Assert.False(Device.Run(() => MainActivity.mediaBackgroundMusic.IsPlaying));
        Assert.False(App.Prefs("Options").GetBoolean("MusicOn", true));
        Tap("toggleMusicOnOff");
        Assert.True(Device.Run(() => MainActivity.mediaBackgroundMusic.IsPlaying));
        Assert.True(App.Prefs("Options").GetBoolean("MusicOn", false));

        Tap("toggleSoundOnOff", "toggleVibrationOnOff", "toggleMusicOnOff");
        Assert.False(App.Prefs("Options").GetBoolean("SoundOn", true));
        Assert.False(App.Prefs("Options").GetBoolean("VibrateOn", true));

        // Relaunching checks that the three switched-off settings come back from storage and that
        // music does not start.
        App.Open();
        Assert.False(Device.Run(() => MainActivity.mediaBackgroundMusic.IsPlaying));
        Tap("imageSettings");
        Assert.False(Checked("toggleSoundOnOff") || Checked("toggleMusicOnOff") || Checked("toggleVibrationOnOff"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void ResetScoresConfirmedRemovesTheTopScores()
    {
        Reopen(("Scores", "TopScoreVoyance", 9), ("Scores", "TotalPointsVoyance", 50), ("Scores", "TopScoreRemote", 3));
        Tap("imageSettings", "ResetData");
        Assert.Equal("Reset Scores", Title);
        Press("Cancel");
        // Cancel must leave the stored top score untouched.
        Assert.Equal(9, App.Prefs("Scores").GetInt("TopScoreVoyance", 0));

        Tap("ResetData");
        Press("Reset");
        Assert.Contains("Scores Reset", Device.Toasts);
        // Reset clears the per-game top scores but keeps the per-game totals, so the leaderboard
        // then shows a dash for the top score and 50 for the total.
        Assert.Equal((0, 0, 50), (App.Prefs("Scores").GetInt("TopScoreVoyance", 0), App.Prefs("Scores").GetInt("TopScoreRemote", 0), App.Prefs("Scores").GetInt("TotalPointsVoyance", 0)));

        Device.Back();
        Tap("imageLeaderboard");
        Assert.Equal(("-", "50"), (App.Text("tboxLastScore1"), App.Text("tboxLastScore2")));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void ContactUsHandsOffFacebookOrTheMail()
    {
        App.Start();
        Tap("imageSettings", "SendFeedback");
        Assert.Equal("Contact Us", Title);
        Press("Message us via Facebook");
        Assert.Equal("https://m.me/ExampleStudioApps", LastHandedOff);

        Tap("SendFeedback");
        Press("Contact us via Email");
        // The mail intent must be a send action with the mail type, one recipient and a fixed
        // subject.
        var mail = Device.Run(() => Device.HandedOff.Last());
        Assert.Equal((Intent.ActionSend, "message/rfc822"), (mail.Action, mail.Type));
        Assert.Equal(new[] { "support@studio.example" }, (string[])mail.Extras[Intent.ExtraEmail]);
        Assert.Equal("PMG Feedback", mail.Extras[Intent.ExtraSubject]);
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void OtherAppsButtonsHandOffTheirStoreAddresses()
    {
        App.Start();
        Tap("imageSettings", "OtherApps");
        Assert.Equal("market://details?id=com.examplestudio.areyoupsychic", LastHandedOff);
        Tap("OtherApps2");
        Assert.Equal("market://details?id=com.examplestudio.ricerace", LastHandedOff);
        Tap("OtherApps3");
        Assert.Equal("market://details?id=com.examplestudio.psychicminigames", LastHandedOff);
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void BonusMenuShowsThePointsWhileTheStoreStatusLoads()
    {
        // The points are seeded with five digits to check the thousands separator in the panel
        // text.
        Reopen(("Scores", "TotalPoints", 12345));
        // The status server answers through a proxy on this machine, three seconds late.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        bool boolAnswered = false;
        _ = Task.Run(async () =>
        {
            using var client = await listener.AcceptTcpClientAsync();
            var stream = client.GetStream();
            // The request is read and then answered only after three seconds. The reply body is a
            // single character, and the connection closes.
            _ = await stream.ReadAsync(new byte[4096]);
            await Task.Delay(3000);
            boolAnswered = true;
            await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 1\r\nConnection: close\r\n\r\n1"));
        });
        var proxy = WebRequest.DefaultWebProxy;
        // Pointing the default proxy at the local listener sends the app's status request there.
        WebRequest.DefaultWebProxy = new WebProxy("localhost", ((IPEndPoint)listener.LocalEndpoint).Port);
        try
        {
            Tap("imageBonusMenu");
            // The panel and the points text must appear before the delayed reply, so the store
            // status loads without blocking the menu.
            Assert.False(boolAnswered);
            Assert.True(Shown("layoutLeftVerified"));
            Assert.Equal("You have 12,345 Intuition Points.", App.Text("tboxRedeemPoint"));
            Assert.True(Device.WaitFor(() => MainActivity.intStoreState == 1));
        }
        finally
        {
            // The earlier proxy is restored and the listener stopped even if an assertion fails,
            // so later tests are not routed here.
            WebRequest.DefaultWebProxy = proxy;
            listener.Stop();
        }
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void ChallengesPanelTicksTheFirstGameAndItsPopupShowsOnce()
    {
        App.Start();
        PlayAGame();
        App.Open();
        // The popup appears after the menu loads, so the test waits for it rather than checking
        // right away.
        Assert.True(Device.WaitFor(() => Shown("popupCHBox")));
        Assert.Equal(("'Play your first game'", "+50"), (App.Text("tboxPopCHChallenge"), App.Text("tboxPopCHPoints")));
        Assert.Equal("Intuition Points: 50", App.Text("tboxPoints"));
        Tap("btnPopupClose");
        Assert.False(Shown("popupCHBox"));

        App.Open();
        // Opening the menu again must not repeat the popup, and on the challenges panel only the
        // first-game box is ticked.
        Tap("imageBonusMenu", "imageBonusLayout");
        Device.Idle(200);
        Assert.False(Shown("popupCHBox"));
        Assert.True(Shown("layoutLeftChallenges"));
        Assert.True(Checked("cbox_CH_1"));
        Assert.False(Checked("cbox_CH_2") || Checked("cbox_CH_7") || Checked("cbox_CH_3") || Checked("cbox_CH_5") || Checked("cbox_CH_6"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void BetterThanOddsPaysOnceAndAStartBeforeTheFlagsLoadKeepsTheChallengesMet()
    {
        App.Start();
        PlayAGame(true);
        PlayAGame(true);
        // Two better-than-odds games give 100: 50 for the first game and 50 for better than odds,
        // which is paid only once.
        Assert.Equal(100, App.TotalPoints());

        // A fresh process knows no challenge until the menu loads them.
        MainActivity.boolCH_50G = MainActivity.boolCH_RedeemFirst = false;
        Reopen(("Scores", "TotalGames", 50), ("Challenges", "50G", true), ("Challenges", "RedeemFirst", true));
        Assert.True(App.Prefs("Challenges").GetBoolean("RedeemFirst", false));
        // With those challenges already stored as met, starting the menu must award nothing for
        // them.
        Assert.Equal(0, App.TotalPoints());
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void RedeemingACharmSpendsItsPointsAndRaisesItsCount()
    {
        Reopen(("Scores", "TotalPoints", 20000));
        Tap("imageBonusMenu", "btnCharms");
        Assert.True(Shown("layoutLeftBonus"));
        // A fresh install starts each charm at 1 of 5.
        Assert.StartsWith("TIMETURNER(1/5)", App.Text("tboxCharm1"));

        Tap("btnCharmTT");
        Assert.Equal("Acquire Charm", Title);
        Press("Confirm");
        Tap("btnCharmX2");
        Press("Confirm");
        Assert.StartsWith("TIMETURNER(2/5)", App.Text("tboxCharm1"));
        Assert.StartsWith("ABUNDANCE (2/5)", App.Text("tboxCharm3"));
        // The two redemptions take 20,000 down to 8,000, so 12,000 is recorded as spent.
        Assert.Equal("Intuition Points: 8,000", App.Text("tboxPoints"));
        Assert.Equal((8000, 12000), (App.Prefs("Scores").GetInt("TotalPoints", 0), App.Prefs("Scores").GetInt("SpentPoints", 0)));
        Assert.Equal((2, 1, 2), (App.Prefs("CharmStats").GetInt("TimeTurner", 0), App.Prefs("CharmStats").GetInt("5050", 0), App.Prefs("CharmStats").GetInt("Double", 0)));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void CharmsStopAtFiveAndShortPointsLeadToTheBonusPointsPanel()
    {
        // With Time-Turner already at 5, the first tap below must report Maxed Out instead of
        // offering a purchase.
        Reopen(("Scores", "TotalPoints", 4000), ("CharmStats", "TimeTurner", 5));
        Tap("imageBonusMenu", "btnCharms", "btnCharmTT");
        Assert.Equal("Maxed Out", Title);
        Press("Close");

        Tap("btnCharm5050");
        Press("Confirm");
        Assert.Equal("Insufficient Points", Title);
        // With too few points, the dialog leads to the bonus points panel, and neither the points
        // nor the charm count change.
        Press("Get Bonus Points");
        Assert.True(Shown("layoutLeftIntro"));
        Assert.False(Shown("layoutLeftBonus"));
        Assert.Equal(4000, App.Prefs("Scores").GetInt("TotalPoints", 0));
        Assert.Equal(1, App.Prefs("CharmStats").GetInt("5050", 1));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void TopUpAllCharmsFor50000Points()
    {
        Reopen(("Scores", "TotalPoints", 60000), ("CharmStats", "TimeTurner", 5));
        Tap("imageBonusMenu", "btnCharms", "btnCharmAll");
        Assert.Equal("Acquire Charms", Title);
        // Time-Turner is already full, and the other two start at 1, so each receives 4 to reach
        // 5.
        Assert.EndsWith("You will receive 0 Time-Turner Charms, 4 Guidance Charms and 4 Abundance Charms.", Device.Run(() => Device.ShowingDialog.Message));
        Press("Confirm");
        // The top-up costs 50,000, which takes 60,000 down to 10,000.
        Assert.Equal(10000, App.Prefs("Scores").GetInt("TotalPoints", 0));
        Assert.Equal((5, 5, 5), (App.Prefs("CharmStats").GetInt("TimeTurner", 0), App.Prefs("CharmStats").GetInt("5050", 0), App.Prefs("CharmStats").GetInt("Double", 0)));
        Assert.StartsWith("GUIDANCE (5/5)", App.Text("tboxCharm2"));

        // Once all three charms are full, a second top-up is refused.
        Tap("btnCharmAll");
        Assert.Equal("Maxed Out", Title);
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void BackReturnsFromEachPanelAndLeavesForHomeFromTheMenu()
    {
        App.Start();
        // Each pair holds a menu button and the panel it opens. Back must close the panel and show
        // the info layout again without handing off any intent.
        foreach (var panel in new[] { ("imageLeaderboard", "layoutLeftPurchase"), ("imageSettings", "layoutLeftStats"), ("imageStartTheGame", "layoutLeftCharity"), ("imageBonusMenu", "layoutLeftVerified") })
        {
            Tap(panel.Item1);
            Device.Idle(100);
            Assert.True(Shown(panel.Item2), panel.Item2);
            Device.Back();
            Assert.False(Shown(panel.Item2), panel.Item2);
            Assert.True(Shown("layoutLeftInfo"));
        }
        Assert.Empty(Device.HandedOff);

        Tap("imageBonusMenu");
        // Back from each bonus sub-panel returns to the bonus menu, and the back image then
        // returns to the info layout.
        foreach (var panel in new[] { ("btnCharms", "layoutLeftBonus"), ("imageBonusLayout", "layoutLeftChallenges"), ("btnChallenges", "layoutLeftIntro") })
        {
            Tap(panel.Item1);
            Device.Back();
            Assert.False(Shown(panel.Item2), panel.Item2);
            Assert.True(Shown("layoutLeftVerified"));
        }
        Tap("imageBackButton");
        Assert.True(Shown("layoutLeftInfo"));
        Assert.Empty(Device.HandedOff);

        Device.Back();
        // Back from the menu itself hands off exactly one intent over the whole test, and it goes
        // to the home screen.
        var home = Device.Run(() => Device.HandedOff.Single());
        Assert.Equal((Intent.ActionMain, Intent.CategoryHome), (home.Action, home.Categories.Single()));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void RatingPromptAfter11GamesSureHandsOffTheStoreAndIsRemembered()
    {
        // At 11 stored games the rating prompt shows as soon as the menu opens.
        Reopen(("Scores", "TotalGames", 11));
        Assert.Contains("Share the Love", Title);
        Press("Sure");
        Assert.Equal("market://details?id=com.examplestudio.psychicminigames", LastHandedOff);
        Assert.Equal("THANK YOU", Title);
        Press("Close");
        Assert.True(App.Prefs("RatingStatus").GetBoolean("ProductRated", false));

        PlayAGame();
        App.Open();
        // After a rating the prompt never returns, even with a further game played.
        Assert.Null(Device.ShowingDialog);
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void RatingNotNowIsRememberedForThatCountAndAskedAgainAt20()
    {
        Reopen(("Scores", "TotalGames", 10));
        // At 10 games there is no prompt. One more game makes 11, and the prompt shows.
        Assert.Null(Device.ShowingDialog);
        PlayAGame();
        App.Open();
        Assert.Contains("Share the Love", Title);
        Press("Not now");
        Assert.True(App.Prefs("RatingStatus").GetBoolean("Asked11", false));

        PlayAGame();
        App.Open();
        // Not now is remembered only for that count, so game 12 shows nothing.
        Assert.Null(Device.ShowingDialog);

        // Eight more games take the count from 12 to 20, where the prompt shows again.
        for (int i = 13; i <= 20; i++) PlayAGame();
        App.Open();
        Assert.Contains("Share the Love", Title);
        Press("Not now");
        Assert.True(App.Prefs("RatingStatus").GetBoolean("Asked20", false));
        PlayAGame();
        App.Open();
        Assert.Null(Device.ShowingDialog);
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void DailyStreakRaisesTheMultiplierShownOnTheBonusPointsPanel()
    {
        // Yesterday's game with a 2-day streak makes today's game day 3, and the panel then shows
        // 1.3x.
        Reopen(("DayStats", "LastGame", Day(1)), ("DayStats", "DaysInRow", 2));
        PlayAGame();
        Assert.Equal(3, App.Prefs("DayStats").GetInt("DaysInRow", 0));
        Assert.Equal(Day(0), App.Prefs("DayStats").GetString("LastGame", null));
        Assert.Equal("1.3x", MultiplierAfterRelaunch());
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void DailyStreakRestartsAfterAGapHoldsOnTheSameDayCapsAt2xAndMeetsItsChallengeAt7()
    {
        Reopen(("DayStats", "LastGame", Day(3)), ("DayStats", "DaysInRow", 5));
        // A three-day gap resets the streak to 1, and a second game on the same day leaves it at
        // 1.
        PlayAGame();
        Assert.Equal(1, App.Prefs("DayStats").GetInt("DaysInRow", 0));
        PlayAGame();
        Assert.Equal(1, App.Prefs("DayStats").GetInt("DaysInRow", 0));
        Assert.Equal("1.1x", MultiplierAfterRelaunch());

        Reopen(("DayStats", "LastGame", Day(1)), ("DayStats", "DaysInRow", 10));
        PlayAGame();
        Assert.Equal(11, App.Prefs("DayStats").GetInt("DaysInRow", 0));
        // A streak of 11 is capped at 2x.
        Assert.Equal("2x", MultiplierAfterRelaunch());

        // Day 7 meets the seven-day challenge, which shows its popup and reads 1.7x.
        Reopen(("DayStats", "LastGame", Day(1)), ("DayStats", "DaysInRow", 6));
        PlayAGame();
        Assert.True(App.Prefs("Challenges").GetBoolean("7Days", false));
        App.Open();
        Assert.True(Device.WaitFor(() => Shown("popupCHBox")));
        Assert.Equal(("'Play 7 days in a row'", "+500"), (App.Text("tboxPopCHChallenge"), App.Text("tboxPopCHPoints")));
        Tap("btnPopupClose", "imageBonusMenu", "btnChallenges");
        Assert.Equal("1.7x", App.Text("tboxMultiplierValue"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void DailyStreakCountsOnAPhoneSetToADayFirstLocale()
    {
        // A day past the 12th, so a day-first reading of the saved month-first date cannot pass by chance.
        Reopen(("DayStats", "LastGame", "03/14/2026"), ("DayStats", "DaysInRow", 2));
        Device.Run(() =>
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            // The current culture is switched to day-first only around the call and restored
            // afterwards, so the rest of the run is not affected.
            try { MainActivity.CheckChallenges(false, new DateTime(2026, 3, 15, 20, 0, 0)); }
            finally { CultureInfo.CurrentCulture = culture; }
        });
        Assert.Equal(3, App.Prefs("DayStats").GetInt("DaysInRow", 0));
        Assert.Equal("03/15/2026", App.Prefs("DayStats").GetString("LastGame", null));
        Assert.Empty(Device.Errors);
    }
}
