/*
 * Exercises the menu's online features: the leaderboard panel, the player's own entry, the social
 * and Rice Race bonus codes, charity donations and offline refusals. Each test seeds a JSON tree,
 * which the app reads and writes as its database, along with a starting point total. It then opens
 * the app named Ann and checks the screen, the dialogs, the tree and the saved points. Bonus and
 * donation flows run through shared helpers that step through their dialogs in order.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Views;
using Android_PsychicMiniGames;
using Firebase.Database;
using Xunit;

public class LeaderboardTests
{

    // A fresh install with this database and earlier saved points, opened and named.
    static void StartWith(string strDatabase, int intPoints = 0, bool boolOnline = true)
    {
        // Install runs first, then the tree and the saved total are set before Open, so the menu
        // starts with them.
        App.Install(boolOnline);
        DatabaseStandIn.Root = JsonNode.Parse(strDatabase).AsObject();
        App.Prefs("Scores").Edit().PutInt("TotalPoints", intPoints).Commit();
        App.Open();
        Assert.True(Device.Type("tboxName", "Ann"));
        Assert.True(Device.Done("tboxName"));
    }

    /// <summary>
    /// Keys follow list position: Board(("Al", 300)) yields
    /// {"leaderboard":{"u0":{"Name":"Al","Score":300}}}, so a test can remove entries by their
    /// u-index.
    /// </summary>
    static string Board(params (string Name, int Score)[] entries) =>
        "{\"leaderboard\":{" + string.Join(",", entries.Select((e, i) => $"\"u{i}\":{{\"Name\":\"{e.Name}\",\"Score\":{e.Score}}}")) + "}}";

    /// <summary>
    /// The tests accept INSTA77 only on the social button and RICE777 only on Rice Race.
    /// </summary>
    const string strCodes = "{\"codes\":{\"0\":[\"INSTA77\",\"INSTA777\"],\"1\":[\"RICE777\"]}}";

    static void OpenBonusPoints()
    {
        Assert.True(Device.Tap("imageBonusMenu"));
        Assert.True(Device.Tap("btnChallenges"));
    }

    static void SubmitCode(string strButton, string strTitle, string strCode, string strResult)
    {
        Assert.True(Device.Tap(strButton));
        App.WaitForDialog(strTitle);
        Assert.True(Device.TypeInDialog(strCode));
        Assert.True(Device.Press("Submit Code"));
        // The result dialog's title follows the message: the success text comes under
        // "Congratulations!", and any refusal under "Whoops!".
        App.WaitForDialog(strResult == "Bonus applied succesfully!" ? "Congratulations!" : "Whoops!", strResult);
        Assert.True(Device.Press("OK"));
    }

    /// <summary>
    /// A used bonus button is half transparent and disabled; a missing view counts as not dimmed.
    /// </summary>
    static bool Dimmed(string strId) => Device.Run(() => Device.Find(strId) is View v && v.Alpha == 0.5f && !v.Enabled);

    /// <summary>
    /// Confirms the donation and optionally types a contact handle. Then leaves the thank-you
    /// dialog by the given button and idles so the write can land.
    /// </summary>
    static void Donate(string strButton, string strContactButton, string strHandle = null)
    {
        Assert.True(Device.Tap(strButton));
        App.WaitForDialog("Donate Points");
        Assert.True(Device.Press("Confirm"));
        App.WaitForDialog("Thank you!");
        if (strHandle != null) Assert.True(Device.TypeInDialog(strHandle));
        Assert.True(Device.Press(strContactButton));
        Device.Idle(100);
    }

    /// <summary>
    /// Returns each child of "redemptions" as an object, or none when the node is absent.
    /// </summary>
    static JsonObject[] Redemptions() => Device.Run(() => (DatabaseStandIn.Root["redemptions"] as JsonObject)?.Select(p => p.Value.AsObject()).ToArray() ?? new JsonObject[0]);

    [Fact]
    public void LeaderboardPanelShowsTheEntriesHighestFirstAndHidesTheProgressBar()
    {
        StartWith(Board(("Al", 300), ("Bo", 950), ("Cy", 50)));
        Assert.True(Device.Tap("imageStartTheGame"));
        // The progress bar turning Gone marks the load as done.
        Assert.True(Device.WaitFor(() => Device.Find("loadProgressBar").Visibility == ViewStates.Gone));
        // Entries are sorted by score, highest first, whatever their order in the tree.
        Assert.Equal(string.Join(Environment.NewLine, "1. Bo", "2. Al", "3. Cy"), App.Text("tboxLeaderboard1"));
        Assert.Equal(string.Join(Environment.NewLine, "950", "300", "50"), App.Text("tboxLeaderboard2"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void FullBoardShowsTheTopTenAndSetsTheLowestScoreToBeat()
    {
        // Twelve players score 10 to 120; only the top ten show, and the tenth, P3 at 30, is the
        // score to beat.
        StartWith(Board(Enumerable.Range(1, 12).Select(i => ("P" + i, i * 10)).ToArray()));
        Assert.True(Device.Tap("imageStartTheGame"));
        Assert.True(Device.WaitFor(() => Device.Find("loadProgressBar").Visibility == ViewStates.Gone));
        string[] names = App.Text("tboxLeaderboard1").Split(Environment.NewLine);
        Assert.Equal(10, names.Length);
        Assert.Equal("1. P12", names[0]);
        Assert.Equal("10. P3", names[9]);
        Assert.Equal(30, MainActivity.intLowestLBScore);

        // Removing u0 to u2 drops P1 to P3 and leaves nine entries; reopening the panel reloads
        // it.
        Device.Run(() => { var board = DatabaseStandIn.Root["leaderboard"].AsObject(); board.Remove("u0"); board.Remove("u1"); board.Remove("u2"); });
        Device.Back();
        Assert.True(Device.Tap("imageStartTheGame"));
        Assert.True(Device.WaitFor(() => App.Text("tboxLeaderboard1").StartsWith("1. P12") && App.Text("tboxLeaderboard1").Split(Environment.NewLine).Length == 9));
        // With fewer than ten entries there is no score to beat, so it reads 0.
        Assert.Equal(0, MainActivity.intLowestLBScore);
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void OpeningGameSelectionPutsThePlayerOnTheBoardUnderTheirId()
    {
        StartWith(Board(("Al", 300)), 1234);
        Assert.True(Device.Tap("imageLeaderboard"));
        // Opening game selection writes the player under MainActivity.strUsername, with the typed
        // name and the saved total.
        Assert.True(Device.WaitFor(() => DatabaseStandIn.Root["leaderboard"]?[MainActivity.strUsername] != null));
        var entry = Device.Run(() => DatabaseStandIn.Root["leaderboard"][MainActivity.strUsername].AsObject());
        Assert.Equal("Ann", (string)entry["Name"]);
        Assert.Equal(1234, (int)entry["Score"]);
        Assert.StartsWith("Ann", MainActivity.strUsername);
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void SocialBonusCodeAddsAThousandPointsOnceAndStaysUsedAfterARestart()
    {
        StartWith(strCodes);
        OpenBonusPoints();
        SubmitCode("SocialBonus", "Social Media Bonus", "INSTA77", "Bonus applied succesfully!");
        // One use of the social code adds 1000 points and dims the button.
        Assert.Equal(1000, App.TotalPoints());
        Assert.True(Dimmed("SocialBonus"));

        // Opening again without reinstalling keeps the button dimmed, while the other bonus stays
        // open.
        App.Open();
        OpenBonusPoints();
        Assert.True(Dimmed("SocialBonus"));
        Assert.False(Dimmed("RiceRaceBonus"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void RiceRaceBonusTakesOnlyItsOwnCodesAndAddsFiveThousand()
    {
        StartWith(strCodes);
        OpenBonusPoints();
        // A social code is refused on Rice Race and adds nothing.
        SubmitCode("RiceRaceBonus", "Rice Race Bonus", "INSTA77", "That code isn't valid.");
        Assert.Equal(0, App.TotalPoints());
        SubmitCode("RiceRaceBonus", "Rice Race Bonus", "RICE777", "Bonus applied succesfully!");
        Assert.Equal(5000, App.TotalPoints());
        Assert.True(Dimmed("RiceRaceBonus"));
        Assert.False(Dimmed("SocialBonus"));

        App.Open();
        OpenBonusPoints();
        Assert.True(Dimmed("RiceRaceBonus"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void BonusCodesNotListedOrOfAnotherLengthAreRefused()
    {
        StartWith(strCodes);
        OpenBonusPoints();
        SubmitCode("SocialBonus", "Social Media Bonus", "NOPE123", "That code isn't valid.");
        // INSTA777 is listed but refused. So are a Rice Race code on the social button and RICE77,
        // which is listed nowhere.
        SubmitCode("SocialBonus", "Social Media Bonus", "INSTA777", "That code isn't valid.");
        SubmitCode("SocialBonus", "Social Media Bonus", "RICE777", "That code isn't valid.");
        SubmitCode("RiceRaceBonus", "Rice Race Bonus", "RICE77", "That code isn't valid.");
        Assert.Equal(0, App.TotalPoints());
        Assert.False(Dimmed("SocialBonus"));
        Assert.False(Dimmed("RiceRaceBonus"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void CharityDonationIsRecordedSpendsThePointsAndMeetsBothChallengesOnce()
    {
        StartWith("{}", 110000);
        Assert.True(Device.Tap("imageBonusMenu"));
        Assert.True(Device.Tap("btnCharms"));
        Donate("btnCharityRF", "Submit", "@ann");
        var redemption = Assert.Single(Redemptions());
        // btnCharityRF records cause 3; the details join the username, the typed name and the
        // handle.
        Assert.Equal(3, (int)redemption["Cause"]);
        Assert.Equal(MainActivity.strUsername + " Ann @ann", (string)redemption["Details"]);
        // The first donation costs 50000 and meets the first-redemption and charity challenges,
        // worth 1000 and 5000: 110000 - 50000 + 6000 = 66000.
        Assert.Equal(110000 - 50000 + 1000 + 5000, App.TotalPoints());
        Assert.True(App.Prefs("Challenges").GetBoolean("RedeemFirst", false));
        Assert.True(App.Prefs("Challenges").GetBoolean("RedeemCharity", false));

        // A second donation costs 50000 again but pays no challenge bonus: 66000 - 50000 = 16000.
        Donate("btnCharityRF", "Submit");
        Assert.Equal(2, Redemptions().Length);
        Assert.Equal(16000, App.TotalPoints());
        Assert.Equal("Intuition Points: 16,000", App.Text("tboxPoints"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void CharityNeedsEnoughPointsAndClosingTheContactDialogStillDonates()
    {
        StartWith("{}", 150000);
        Assert.True(Device.Tap("imageBonusMenu"));
        Assert.True(Device.Tap("btnCharms"));
        Assert.True(Device.Tap("btnCharityFB"));
        // Foodbank asks for 200000 points, more than the 150000 held, so confirming leads to
        // Insufficient Points.
        App.WaitForDialog("Donate Points", "Are you sure you would like to donate 200000 points to Foodbank?");
        Assert.True(Device.Press("Confirm"));
        App.WaitForDialog("Insufficient Points");
        Assert.True(Device.Press("Get Bonus Points"));
        // Its button opens the bonus-points panel, and nothing is recorded or spent.
        Assert.Equal(ViewStates.Visible, Device.Run(() => Device.Find("layoutLeftIntro").Visibility));
        Assert.Empty(Redemptions());
        Assert.Equal(150000, App.TotalPoints());

        Device.Back();
        Assert.True(Device.Tap("btnCharms"));
        // Closing the contact dialog without a handle still records the donation. This first
        // donation also meets both challenges: 150000 - 150000 + 6000 = 6000.
        Donate("btnCharityWF", "Close");
        var redemption = Assert.Single(Redemptions());
        Assert.Equal(1, (int)redemption["Cause"]);
        Assert.Equal(6000, App.TotalPoints());

        Assert.True(Device.Tap("btnCharityCH"));
        // The carbon offset also asks for 150000, which the remaining 6000 cannot cover, so no
        // second record appears.
        App.WaitForDialog("Donate Points", "Are you sure you would like to donate 150000 points to offset 100kg/220lbs of carbon?");
        Assert.True(Device.Press("Confirm"));
        App.WaitForDialog("Insufficient Points");
        Assert.Single(Redemptions());
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void OfflinePlayerIsToldTheInternetIsNeededAndNothingIsWritten()
    {
        StartWith(strCodes, boolOnline: false);
        Assert.True(Device.Tap("imageStartTheGame"));
        // Offline, the panel shows a notice instead of entries.
        Assert.True(Device.WaitFor(() => App.Text("tboxLeaderboard1") == "Internet offline"));
        Device.Back();
        OpenBonusPoints();
        SubmitCodeOffline("SocialBonus");
        SubmitCodeOffline("RiceRaceBonus");
        Device.Back();
        Device.Back();
        Assert.True(Device.Tap("imageLeaderboard"));
        // Play raises the Device Offline dialog, and the idle gives any write time to show; none
        // reaches the leaderboard.
        App.WaitForDialog("Device Offline");
        Device.Idle(200);
        Assert.Null(DatabaseStandIn.Root["leaderboard"]);
        Assert.Equal(0, App.TotalPoints());
        Assert.Empty(Device.Errors);
    }

    static void SubmitCodeOffline(string strButton)
    {
        // Offline, each bonus button ends in the Whoops! dialog asking for a connection.
        Assert.True(Device.Tap(strButton));
        App.WaitForDialog("Whoops!", "Internet connection is required!");
        Assert.True(Device.Press("OK"));
    }
}
