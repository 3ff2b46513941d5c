/*
 * Plays two games end to end from the main menu, tapping a random choice in every round, then
 * checks the results screen and the scores saved for each game. PlayThrough reaches a game through
 * game selection and returns the final score it shows, and AssertSaved recomputes the expected
 * points from that score. Each game test then checks what happens after the results.
 */
using System;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Views;
using Android_PsychicMiniGames;
using Xunit;

public class NewGamesTests
{
    // From the launcher to the game in game selection, every round tapped, then the results.
    static int PlayThrough(int intNexts, string strGameName, string strActivity, int intRounds, string strButton, int intChoices)
    {
        App.Start();
        Assert.True(Device.Tap("imageLeaderboard"));
        // Each tap on Next moves one game along from the first game.
        for (int i = 0; i < intNexts; i++) { Assert.True(Device.Tap("imageNextGame")); }
        Assert.Equal(strGameName, App.Text("tboxGameName"));
        Assert.True(Device.Tap("imageBonus"));
        Assert.True(Device.WaitFor(() => Device.Current?.GetType().Name == strActivity));
        var r = new Random();
        for (int intRound = 1; intRound <= intRounds; intRound++)
        {
            // The choice buttons are numbered from 1 up to intChoices, so a random number in that
            // range picks a real button.
            string strButtonId = strButton + r.Next(1, intChoices + 1);
            // Each round waits for its own label before tapping, so no tap falls into the previous
            // round.
            Assert.True(Device.WaitFor(() => App.Text("textRound") == "Round " + intRound + " of " + intRounds && Device.Tap(strButtonId), 15000));
        }
        Assert.True(Device.WaitFor(() => Device.Find("resultsLayout").Visibility == ViewStates.Visible, 15000));
        return int.Parse(App.Text("textScore2").Replace("FINAL SCORE:", "").Trim());
    }

    static void AssertSaved(string strKey, string strHistory, int intScore, int intOdds, int intRounds)
    {
        // For example, Clairsentience with odds 2, 14 rounds and a score of 5 gives 50 + 250 + 300
        // = 600 points.
        int intTotal = 50 + 50 * intScore + (intScore > intOdds ? (intScore - intOdds) * 100 : 0) + (intScore == intRounds ? 500 : 0);
        Assert.Equal(intTotal.ToString(), App.Text("textFinal"));
        ISharedPreferences prefScores = App.Prefs("Scores");
        Assert.Equal(intScore, prefScores.GetInt("TopScore" + strKey, 0));
        Assert.Equal(intTotal, prefScores.GetInt("TotalPoints" + strKey, 0));
        Assert.Equal("History: ~" + strHistory + intTotal, prefScores.GetString("PointsHistory", null));
        // The first game's challenge adds 50, and so does scoring better than the odds.
        Assert.Equal(intTotal + 50 + (intScore > intOdds ? 50 : 0), prefScores.GetInt("TotalPoints", 0));
        Assert.Equal(1, prefScores.GetInt("TotalGames", 0));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void ClairsentiencePlaysFourteenRoundsAndSavesItsScore()
    {
        int intScore = PlayThrough(1, "Clairsentience", "ActivitySentience", 14, "btnChakra", 7);
        AssertSaved("Sentience", "SE", intScore, 2, 14);
        Activity actFinished = Device.Current;
        Assert.True(Device.Tap("btnPlayAgain"));
        // Play again must bring up a new activity starting at round 1 with a zero score.
        Assert.True(Device.WaitFor(() => Device.Current != actFinished && App.Text("textRound") == "Round 1 of 14"));
        Assert.Equal("Score: 0", App.Text("textScore"));
        Device.Back();
        Assert.Equal("Leave Game", Device.ShowingDialog.Title);
        Device.Press("Exit");
        Assert.True(Device.WaitFor(() => Device.Current is MainActivity));
        // A game left through the Exit dialog is not counted.
        Assert.Equal(1, App.Prefs("Scores").GetInt("TotalGames", 0));
    }

    [Fact]
    public void ClaircognizancePlaysFifteenRoundsAndSavesItsScore()
    {
        int intScore = PlayThrough(3, "Claircognizance", "ActivityCognizance", 15, "btnLane", 3);
        AssertSaved("Cognizance", "CO", intScore, 5, 15);
        Assert.True(Device.Tap("btnMainMenu"));
        Assert.True(Device.WaitFor(() => Device.Current is MainActivity));
        Assert.Equal("Intuition Points: " + string.Format("{0:n0}", MainActivity.intPoints), App.Text("tboxPoints"));
        Assert.True(MainActivity.intPoints > 50);
    }
}
