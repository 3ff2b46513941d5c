/*
 * Drives the four psychic mini-games end to end and checks what each round shows and what the game
 * writes to the "Scores" and "Challenges" preferences. Each game test installs through Begin and
 * plays two full games with a play helper. The helper counts hits from the answer images it sees,
 * and Points turns those hits into the expected score. The tests compare that score with the
 * results screen and the saved totals, then return to the menu. The charm tests seed preferences
 * before the app opens and then check counts held in MainActivity's static fields. Because hits
 * are counted from observed answers, the assertions hold whatever the random outcomes are.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;
using Android_PsychicMiniGames;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Time limit passed to every WaitFor in these tests, covering the fades and slides between
    /// rounds.
    /// </summary>
    const int Wait = 15000;
    /// <summary>
    /// Card images in the order of the choice ids btnPower1 to btnPower5, so a choice's digit minus
    /// one indexes its card.
    /// </summary>
    static readonly int[] VoyanceCards = { Resource.Drawable.leo, Resource.Drawable.ursa, Resource.Drawable.phenix, Resource.Drawable.lupus, Resource.Drawable.asver };
    /// <summary>
    /// Headwear images in the order of image_hb1 to image_hb6, indexed the same way as the cards.
    /// </summary>
    static readonly int[] Headwear = { Resource.Mipmap.IP_Hat_Black, Resource.Mipmap.IP_Turban, Resource.Mipmap.IP_Hijab, Resource.Mipmap.IP_Cap, Resource.Mipmap.IP_Fez, Resource.Mipmap.IP_Shalwar };

    // Name prompt answered, then Play, "next game" intNext times, and Start (after its interstitial).
    static void Begin<T>(int intNext, bool boolOnline = true, Action seed = null) where T : Activity
    {
        // Install runs before the seed and before Open, so the seeded preferences are in place
        // when the app starts.
        App.Install(boolOnline);
        // The seed runs on the device before Open, so the app reads the seeded values at start-up.
        if (seed != null) Device.Run(seed);
        App.Open();
        Assert.True(Device.Type("tboxName", "Ann"));
        Assert.True(Device.Done("tboxName"));
        Device.Idle(100);
        Assert.True(Device.Tap("imageLeaderboard"));
        // Offline, tapping Play raises a dialog that must be dismissed before the game list can be
        // used.
        if (!boolOnline) Assert.True(Device.Press("OK"));
        // Each tap moves one game along the list; the callers pass 0 for Clairvoyance, 2 for
        // Clairscence, 4 for Remote Viewing and 5 for Manifestation.
        for (int i = 0; i < intNext; i++) Assert.True(Device.Tap("imageNextGame"));
        Assert.True(Device.Tap("imageBonus"));
        // Start passes through an interstitial, so the test waits until the current activity is of
        // the requested type.
        Assert.True(Device.WaitFor(() => Device.Current is T, Wait));
        Device.Idle(50);
    }

    /// <summary>
    /// Missing keys read as 0, which is what a fresh install shows for every stat.
    /// </summary>
    static int Stat(string key) => Device.Run(() => App.Prefs("Scores").GetInt(key, 0));
    /// <summary>
    /// Null until a game has been saved, which the forfeit and offline tests assert.
    /// </summary>
    static string History() => Device.Run(() => App.Prefs("Scores").GetString("PointsHistory", null));
    /// <summary>
    /// A view counts as shown only if it and each ancestor is Visible, so a hidden parent layout
    /// hides it too; a missing id gives false because the loop never runs and view is null.
    /// </summary>
    static bool Shown(string id) => Device.Run(() =>
    {
        var view = Device.Find(id);
        for (var v = view; v != null; v = v.Parent)
            if (v.Visibility != ViewStates.Visible) return false;
        return view != null;
    });
    static bool Enabled(string id) => Device.Run(() => Device.Find(id).Enabled);
    static int Image(string id) => Device.Run(() => ((ImageView)Device.Find(id)).ImageResource);
    /// <summary>
    /// Ids prefix1 through prefixcount that are still enabled, kept in id order; with guidance
    /// active this leaves the two surviving choices, with the lower number first.
    /// </summary>
    static string[] Open(string prefix, int count) => Enumerable.Range(1, count).Select(i => prefix + i).Where(Enabled).ToArray();
    /// <summary>
    /// Compares the whole label, for example "Round 3 of 20".
    /// </summary>
    static bool RoundIs(string id, int round, int of) => App.Text(id) == "Round " + round + " of " + of;

    // 50 for finishing, 50 a hit, 100 a hit over the bonus line, and the perfect bonus.
    static int Points(int hits, int over, int perfect) => 50 + 50 * hits + (hits > over ? (hits - over) * 100 : 0) + (hits == perfect ? 500 : 0);

    // Clairvoyance and Manifestation: pick a choice, the answer is shown, the next round fades the choices back in.
    static int PlayPicks(string round, string score, string choice, int choices, string answer, int[] images, string results)
    {
        int hits = 0;
        for (int r = 1; r <= 20; r++)
        {
            Assert.True(RoundIs(round, r, 20));
            // The pick cycles with the round: with 5 choices, round 1 picks choice 2, round 4
            // picks 5 and round 5 picks 1, so every choice gets used.
            int pick = r % choices + 1;
            Assert.True(Device.Tap(choice + pick));
            // After a pick, every choice is hidden while the answer shows, so a second pick cannot
            // land in the same round.
            Assert.DoesNotContain(Enumerable.Range(1, choices), i => Shown(choice + i));
            // A hit is counted from the answer image the game shows, so images must list the
            // choice images in id order.
            if (Image(answer) == images[pick - 1]) hits++;
            // Before the last round, the next round is ready once its label updates and the last
            // choice has faded back in; after the last round, the results panel must appear
            // instead.
            Assert.True(Device.WaitFor(() => r < 20 ? RoundIs(round, r + 1, 20) && Shown(choice + choices) : Shown(results), Wait));
            // After every round, the running score must match the hits counted so far.
            Assert.Equal("Score: " + hits, App.Text(score));
        }
        return hits;
    }

    /// <summary>
    /// Plays the twelve Clairscence rounds on orb r % 4 + 1 (round 1 on Orb2, round 4 on Orb1) and
    /// returns the hits.
    /// </summary>
    static int PlayScence()
    {
        int hits = 0;
        for (int r = 1; r <= 12; r++)
        {
            Assert.True(Device.WaitFor(() => RoundIs("txtRounds", r, 12), Wait));
            string orb = "Orb" + (r % 4 + 1);
            // The orb's image is read before the tap, and the round is a hit when the revealed
            // rock shows that same image.
            int food = Image(orb);
            // A tap before the orbs have faded in is ignored, so the player taps until the reveal starts.
            Assert.True(Device.WaitFor(() => Device.Tap(orb) && Shown("revealedRock"), Wait));
            if (Image("revealedRock") == food) hits++;
            // Round labels advance up to the twelfth round, after which the results popup must
            // show.
            Assert.True(Device.WaitFor(() => r < 12 ? RoundIs("txtRounds", r + 1, 12) : Shown("UIPopupHolder"), Wait));
            Assert.Equal("Score: " + hits, App.Text("txtScore"));
        }
        return hits;
    }

    /// <summary>
    /// Plays the eight Remote Viewing rounds. Each round types two impressions, taps the clue to
    /// show the locations and then picks location r % 3 + 1 (round 1 on the second, round 3 on the
    /// first). Returns the hits.
    /// </summary>
    static int PlayRemote()
    {
        int hits = 0;
        for (int r = 1; r <= 8; r++)
        {
            Assert.True(Device.WaitFor(() => RoundIs("tboxRemoteTitle", r, 8) && Shown("imgClueExclamationRemote"), Wait));
            Assert.Equal("", App.Text("edtScore1"));
            Assert.True(Device.Type("edtScore1", "water"));
            Assert.True(Device.Type("edtScore2", "a tall tower"));
            Assert.True(Device.Tap("imgClueExclamationRemote"));
            Assert.True(Shown("layoutChoicesRemote"));
            // Once the locations show, the impression fields are locked, so the first one must be
            // disabled.
            Assert.False(Enabled("edtScore1"));
            hits += TapLocation(r, "imageViewRemote" + (r % 3 + 1)) ? 1 : 0;
            Assert.True(Device.WaitFor(() => r < 8 ? RoundIs("tboxRemoteTitle", r + 1, 8) : Shown("layoutRemoteMultLineMain"), Wait));
            // Only rounds before the last are checked, because after the eighth the same label
            // switches to the "FINAL SCORE" text that the tests assert.
            if (r < 8) Assert.Equal("Score: " + hits, App.Text("tboxRemoteScore"));
        }
        return hits;
    }

    // Taps before the locations have slid in are ignored, so the player taps until one counts:
    // a hit shows "correct" at once, a miss moves on to the next round.
    static bool TapLocation(int r, string location)
    {
        // hit lives outside the lambda, so a hit seen in any retry survives to the return.
        bool hit = false;
        Assert.True(Device.WaitFor(() =>
        {
            // A tap can succeed while the locations are still sliding in; only the "correct"
            // layout showing right after the tap proves a hit.
            if (Device.Tap(location) && Shown("layoutCorrect")) hit = true;
            // Polling stops on a hit, on the round label moving past r (a miss), or on the results
            // layout after round 8, where the label does not advance.
            return hit || !RoundIs("tboxRemoteTitle", r, 8) || Shown("layoutRemoteMultLineMain");
        }, Wait));
        return hit;
    }

    /// <summary>
    /// Taps the exit button, then waits for the menu label to show total with group separators,
    /// such as 16000 as "Intuition Points: 16,000". Finally expects that no errors were logged.
    /// </summary>
    static void AssertMenuShows(string button, int total)
    {
        Assert.True(Device.Tap(button));
        Assert.True(Device.WaitFor(() => Device.Current is MainActivity && App.Text("tboxPoints") == "Intuition Points: " + string.Format("{0:n0}", total), Wait));
        Assert.Empty(Device.Errors);
    }

    // Results, then what the first game saves: points (with the first-game and over-the-line
    // challenge bonuses), top score, the game's total and history, the game count.
    static void AssertFirstGameSaved(string tag, string key, int hits, int points, int over)
    {
        // The total adds the 50-point first-game bonus and, when hits passed the line, a further
        // 50 for that challenge: 6 hits over a line of 4 with 550 points saves 650.
        Assert.Equal(points + 50 + (hits > over ? 50 : 0), Stat("TotalPoints"));
        // The top score is stored as hits, not points.
        Assert.Equal(hits, Stat("TopScore" + key));
        Assert.Equal(points, Stat("TotalPoints" + key));
        // History entries are "~" followed by the game's two-letter tag and its points, for
        // example "History: ~VO550".
        Assert.Equal("History: ~" + tag + points, History());
        Assert.True(Device.Run(() => App.Prefs("Challenges").GetBoolean("FirstGame", false)));
        Assert.Equal(1, Stat("TotalGames"));
    }

    static void AssertSecondGameSaved(string tag, string key, int[] hits, int[] points, int over)
    {
        Assert.Equal(points.Sum() + 50 + (hits.Any(h => h > over) ? 50 : 0), Stat("TotalPoints"));
        // The top score keeps the better game's hits, and history keeps both games in play order.
        Assert.Equal(hits.Max(), Stat("TopScore" + key));
        Assert.Equal(points.Sum(), Stat("TotalPoints" + key));
        Assert.Equal("History: ~" + tag + points[0] + "~" + tag + points[1], History());
        Assert.Equal(2, Stat("TotalGames"));
    }

    [Fact]
    public void ClairvoyancePlaysTwentyRoundsSavesItsResultsPlaysAgainAndReturnsToTheMenu()
    {
        Begin<ActivityVoyance>(0);
        var hits = new int[2];
        var points = new int[2];
        for (int game = 0; game < 2; game++)
        {
            // The current screen is kept so that replay can be shown to open a new activity
            // instance.
            var screen = Device.Current;
            Assert.True(RoundIs("textRound", 1, 20));
            Assert.Equal("Score: 0", App.Text("textScore"));
            Assert.False(Shown("resultsLayout"));
            hits[game] = PlayPicks("textRound", "textScore", "btnPower", 5, "imgRoundAnswer", VoyanceCards, "resultsLayout");
            // Clairvoyance is scored with the line at 4 hits and the perfect bonus at all 20.
            points[game] = Points(hits[game], 4, 20);
            Assert.Equal("FINAL SCORE:  " + hits[game], App.Text("textScore2"));
            // A fresh install has no daily multiplier, so the results show 1x and the unmultiplied
            // points.
            Assert.Equal("1x", App.Text("tvMultiplier"));
            Assert.Equal(points[game].ToString(), App.Text("textFinal"));
            if (game == 0)
            {
                AssertFirstGameSaved("VO", "Voyance", hits[0], points[0], 4);
                Assert.True(Device.Tap("btnPlayAgain"));
                Assert.True(Device.WaitFor(() => Device.Current is ActivityVoyance && Device.Current != screen, Wait));
            }
        }
        AssertSecondGameSaved("VO", "Voyance", hits, points, 4);
        // The menu must show the saved total, bonuses included.
        AssertMenuShows("btnMainMenu", Stat("TotalPoints"));
    }

    [Fact]
    public void ClairscencePlaysTwelveRoundsSavesItsResultsPlaysAgainAndReturnsToTheMenu()
    {
        Begin<ActivitySence>(2);
        var hits = new int[2];
        var points = new int[2];
        for (int game = 0; game < 2; game++)
        {
            var screen = Device.Current;
            Assert.True(RoundIs("txtRounds", 1, 12));
            Assert.Equal("Score: 0", App.Text("txtScore"));
            Assert.False(Shown("UIPopupHolder"));
            hits[game] = PlayScence();
            // Clairscence is scored with the line at 3 hits and the perfect bonus at 12.
            points[game] = Points(hits[game], 3, 12);
            Assert.Equal("FINAL SCORE:  " + hits[game], App.Text("txtFinalTotalPoints"));
            Assert.Equal("1x", App.Text("resTXTResultPointsCrystalMultiplier"));
            Assert.Equal(points[game].ToString(), App.Text("resTXTResultPointsMultiplier"));
            if (game == 0)
            {
                AssertFirstGameSaved("SC", "Scence", hits[0], points[0], 3);
                Assert.True(Device.Tap("btnPlayAgain"));
                Assert.True(Device.WaitFor(() => Device.Current is ActivitySence && Device.Current != screen, Wait));
            }
        }
        AssertSecondGameSaved("SC", "Scence", hits, points, 3);
        AssertMenuShows("btnFinalContinue", Stat("TotalPoints"));
    }

    [Fact]
    public void RemoteViewingPlaysEightRoundsWithImpressionsSavesItsResultsPlaysAgainAndReturnsToTheMenu()
    {
        Begin<ActivityRemote>(4);
        var hits = new int[2];
        var points = new int[2];
        for (int game = 0; game < 2; game++)
        {
            var screen = Device.Current;
            Assert.True(RoundIs("tboxRemoteTitle", 1, 8));
            Assert.Equal("Score: 0", App.Text("tboxRemoteScore"));
            Assert.False(Shown("layoutRemoteMultLineMain"));
            hits[game] = PlayRemote();
            // Remote Viewing puts its line at 3 and, through Points' equality test, pays the
            // perfect bonus only at exactly 5 hits.
            points[game] = Points(hits[game], 3, 5);
            // The label that showed "Score: n" during play now shows the final score.
            Assert.Equal("FINAL SCORE:  " + hits[game], App.Text("tboxRemoteScore"));
            Assert.Equal("1x", App.Text("tboxScoreMultplier"));
            Assert.Equal(points[game].ToString(), App.Text("tboxRemoteTotalPoints"));
            if (game == 0)
            {
                AssertFirstGameSaved("RE", "Remote", hits[0], points[0], 3);
                Assert.True(Device.Tap("btnStartOverRemote"));
                Assert.True(Device.WaitFor(() => Device.Current is ActivityRemote && Device.Current != screen, Wait));
            }
        }
        AssertSecondGameSaved("RE", "Remote", hits, points, 3);
        AssertMenuShows("btnExitToMainMenuRemote", Stat("TotalPoints"));
    }

    [Fact]
    public void ManifestationPlaysTwentyRoundsSavesItsResultsPlaysAgainAndReturnsToTheMenu()
    {
        Begin<ActivityManifestation>(5);
        var hits = new int[2];
        var points = new int[2];
        for (int game = 0; game < 2; game++)
        {
            var screen = Device.Current;
            Assert.True(RoundIs("textRounds", 1, 20));
            Assert.Equal("Score: 0", App.Text("textScore"));
            Assert.False(Shown("layout_ManifestationResultBoard"));
            // Manifestation runs through the same helper as Clairvoyance, with six hats, its own
            // ids and the Headwear images.
            hits[game] = PlayPicks("textRounds", "textScore", "image_hb", 6, "image_Target", Headwear, "layout_ManifestationResultBoard");
            points[game] = Points(hits[game], 4, 20);
            Assert.Equal("FINAL SCORE:  " + hits[game], App.Text("textTotalScore"));
            Assert.Equal("1x", App.Text("textMulti"));
            Assert.Equal(points[game].ToString(), App.Text("textPointsFinal"));
            if (game == 0)
            {
                AssertFirstGameSaved("MA", "Manifest", hits[0], points[0], 4);
                Assert.True(Device.Tap("btn_Replay"));
                Assert.True(Device.WaitFor(() => Device.Current is ActivityManifestation && Device.Current != screen, Wait));
            }
        }
        AssertSecondGameSaved("MA", "Manifest", hits, points, 4);
        AssertMenuShows("btn_Exit", Stat("TotalPoints"));
    }

    [Fact]
    public void BackDuringPlayAsksToForfeitAndExitReturnsToTheMenuWithNothingSaved()
    {
        Begin<ActivityVoyance>(0);
        Assert.True(Device.Tap("btnPower1"));
        // Back pressed while the first pick's answer is showing is ignored and opens no dialog.
        Device.Back();
        Assert.Null(Device.ShowingDialog);
        Assert.True(Device.WaitFor(() => RoundIs("textRound", 2, 20) && Shown("btnPower1"), Wait));
        // Once round 2 is ready, Back asks whether to leave.
        Device.Back();
        Assert.Equal("Leave Game", Device.ShowingDialog?.Title);
        Assert.True(Device.Press("Cancel"));
        // The refresh button raises the same Leave Game dialog.
        Assert.True(Device.Tap("btnRefresh"));
        Assert.Equal("Leave Game", Device.ShowingDialog?.Title);
        Assert.True(Device.Press("Exit"));
        // Exiting a forfeited game saves nothing: no points, history, game count or first-game
        // flag.
        Assert.True(Device.WaitFor(() => Device.Current is MainActivity && App.Text("tboxPoints") == "Intuition Points: 0", Wait));
        Assert.Null(History());
        Assert.Equal(0, Stat("TotalPoints"));
        Assert.Equal(0, Stat("TotalGames"));
        Assert.False(Device.Run(() => App.Prefs("Challenges").GetBoolean("FirstGame", false)));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void TimeTurnerIsRefusedInRoundOneAndAfterAHitAndReplaysAMissedRound()
    {
        // The seed stores 20 under "5050" so guidance can be used every round; intCharms[0] is the
        // time turner count, asserted at 1 before use.
        Begin<ActivityVoyance>(0, seed: () => App.Prefs("CharmStats").Edit().PutInt("5050", 20).Commit());
        // Round 1 has nothing to replay, so the tap leaves round 1 and the charm unspent.
        Assert.True(Device.Tap("btnTime"));
        Assert.True(RoundIs("textRound", 1, 20));
        Assert.Equal(1, MainActivity.intCharms[0]);
        bool refused = false, replayed = false;
        // Rounds continue until a miss after the refusal has been replayed; if both cases are not
        // seen before round 20, the test fails.
        for (int r = 1; !replayed; r++)
        {
            Assert.True(r < 20);
            // Only one guidance is allowed per round: a second tap is refused, and two choices
            // stay open.
            Assert.True(Device.Tap("btn5050"));
            Assert.False(Device.Tap("btn5050"));
            var open = Open("btnPower", 5);
            Assert.Equal(2, open.Length);
            Assert.True(Device.Tap(open[0]));
            // The chosen digit picks the card: "btnPower3" gives '3' - '1' = 2, so
            // VoyanceCards[2].
            bool hit = Image("imgRoundAnswer") == VoyanceCards[open[0].Last() - '1'];
            Assert.True(Device.WaitFor(() => RoundIs("textRound", r + 1, 20) && Shown("btnPower1"), Wait));
            if (hit && !refused)
            {
                // After the first hit, turning back is refused, and both the round and the count
                // stay as they are.
                Assert.True(Device.Tap("btnTime"));
                Assert.True(RoundIs("textRound", r + 1, 20));
                Assert.Equal(1, MainActivity.intCharms[0]);
                refused = true;
            }
            else if (!hit && refused)
            {
                // After a miss, the time turner returns to the missed round and is spent, both in
                // memory and in the saved "TimeTurner" count, and it cannot be tapped again.
                Assert.True(Device.Tap("btnTime"));
                Assert.False(Device.Tap("btnTime"));
                Assert.True(RoundIs("textRound", r, 20));
                Assert.Equal(0, MainActivity.intCharms[0]);
                Assert.Equal(0, Device.Run(() => App.Prefs("CharmStats").GetInt("TimeTurner", 1)));
                int intGuidance = MainActivity.intCharms[1];
                // Guidance on the replayed round costs no charm and again leaves two choices; this
                // time the other choice is taken.
                Assert.True(Device.Tap("btn5050"));
                Assert.Equal(intGuidance, MainActivity.intCharms[1]);
                open = Open("btnPower", 5);
                Assert.Equal(2, open.Length);
                Assert.True(Device.Tap(open[1]));
                Assert.True(Device.WaitFor(() => RoundIs("textRound", r + 1, 20) && Shown("btnPower1"), Wait));
                replayed = true;
            }
        }
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void GuidanceLeavesTwoChoicesAndTheAnswerAmongThem()
    {
        Begin<ActivityManifestation>(5);
        // The guidance charm can be used once, so the second tap is refused.
        Assert.True(Device.Tap("image_GuidanceCharm"));
        Assert.False(Device.Tap("image_GuidanceCharm"));
        var open = Open("image_hb", 6);
        Assert.Equal(2, open.Length);
        // One choice from each half survives, and Open's id order puts the lower one first.
        Assert.InRange(open[0].Last(), '1', '3');
        Assert.InRange(open[1].Last(), '4', '6');
        // Tapping any removed choice is refused.
        Assert.False(Device.Tap(Enumerable.Range(1, 6).Select(i => "image_hb" + i).First(id => !open.Contains(id))));
        Assert.True(Device.Tap(open[0]));
        // The answer must be one of the two choices left.
        Assert.Contains(Image("image_Target"), open.Select(id => Headwear[id.Last() - '1']));
        // The charm count drops to 0 once guidance is used.
        Assert.Equal(0, MainActivity.intCharms[1]);
        Assert.True(Device.WaitFor(() => RoundIs("textRounds", 2, 20) && Shown("image_hbSelect6"), Wait));
        // The next round brings all six choices back.
        Assert.Equal(6, Open("image_hb", 6).Length);
        Assert.Empty(Device.Errors);

        // Begin installs again, so Clairscence starts from fresh preferences.
        Begin<ActivitySence>(2);
        Assert.True(Device.Tap("btnGuidance"));
        Assert.False(Device.Tap("btnGuidance"));
        open = Open("Orb", 4);
        Assert.Equal(2, open.Length);
        Assert.False(Device.Tap(Enumerable.Range(1, 4).Select(i => "Orb" + i).First(id => !open.Contains(id))));
        // Orbs ignore taps until they have faded in, so the tap is retried.
        Assert.True(Device.WaitFor(() => Device.Tap(open[1]) && Shown("revealedRock"), Wait));
        Assert.Contains(Image("revealedRock"), open.Select(Image));
        Assert.Empty(Device.Errors);

        Begin<ActivityRemote>(4);
        Assert.True(Device.Tap("imgPower5050"));
        Assert.False(Device.Tap("imgPower5050"));
        // In Remote Viewing, guidance is taken before the clue, and the split shows once the
        // locations appear.
        Assert.True(Device.Tap("imgClueExclamationRemote"));
        open = Open("imageViewRemote", 3);
        Assert.Equal(2, open.Length);
        Assert.False(Device.Tap(Enumerable.Range(1, 3).Select(i => "imageViewRemote" + i).First(id => !open.Contains(id))));
        TapLocation(1, open[0]);
        Assert.True(Device.WaitFor(() => RoundIs("tboxRemoteTitle", 2, 8), Wait));
        // The next round shows all three locations again.
        Assert.Equal(3, Open("imageViewRemote", 3).Length);
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void TimeTurnerAfterAPlainMissThatFollowsAGuidedMissGivesNoSplit()
    {
        // 50 guidance charms and 5 time turners let the pattern run across several games.
        Begin<ActivityRemote>(4, seed: () => App.Prefs("CharmStats").Edit().PutInt("5050", 50).PutInt("TimeTurner", 5).Commit());
        bool boolGuidedMiss = false;
        for (int r = 1, game = 1; ; r++)
        {
            // Past round 8, Start Over begins a new game, up to 7 games before the test fails.
            if (r > 8)
            {
                Assert.True(++game < 8);
                var screen = Device.Current;
                Assert.True(Device.WaitFor(() => Shown("layoutRemoteMultLineMain"), Wait));
                Assert.True(Device.Tap("btnStartOverRemote"));
                Assert.True(Device.WaitFor(() => Device.Current is ActivityRemote && Device.Current != screen, Wait));
                (r, boolGuidedMiss) = (1, false);
            }
            Assert.True(Device.WaitFor(() => RoundIs("tboxRemoteTitle", r, 8) && Shown("imgClueExclamationRemote"), Wait));
            // Guidance is used every round except the one right after a guided miss, which is
            // played plain.
            bool boolGuided = !boolGuidedMiss;
            if (boolGuided) Assert.True(Device.Tap("imgPower5050"));
            Assert.True(Device.Tap("imgClueExclamationRemote"));
            // The first enabled location is picked; with guidance, that is the lower of the two
            // left.
            bool hit = TapLocation(r, Open("imageViewRemote", 3)[0]);
            // The check runs on a plain miss that follows a guided miss, as long as it is not the
            // last round.
            if (!boolGuided && !hit && r < 8)
            {
                Assert.True(Device.WaitFor(() => RoundIs("tboxRemoteTitle", r + 1, 8) && Shown("imgClueExclamationRemote"), Wait));
                Assert.True(Device.Tap("imgPowerTimeTurner"));
                // Turning back to the plain missed round must show all three locations, not the
                // split from the guided round before it.
                Assert.True(RoundIs("tboxRemoteTitle", r, 8));
                Assert.True(Device.Tap("imgClueExclamationRemote"));
                Assert.Equal(3, Open("imageViewRemote", 3).Length);
                break;
            }
            // Only a guided miss makes the next round plain.
            boolGuidedMiss = boolGuided && !hit;
        }
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void AbundanceDoublesThePointsInPlaceOfTheDailyMultiplier()
    {
        // Five days in a row gives a 1.5 daily multiplier.
        Begin<ActivityRemote>(4, seed: () => App.Prefs("DayStats").Edit().PutInt("DaysInRow", 5).Commit());
        Assert.Equal(1.5, MainActivity.dblMultiplier);
        // Using Abundance shows its indicator and spends the single saved charm.
        Assert.True(Device.Tap("imgPowerDoubleUp"));
        Assert.True(Shown("imageViewPowerUpDoubleUp"));
        Assert.Equal(0, Device.Run(() => App.Prefs("CharmStats").GetInt("Double", 1)));
        int hits = PlayRemote();
        // Doubling replaces the 1.5: 4 hits give Points(4, 3, 5) = 350, shown as 700 and saved
        // with both bonuses as 800.
        int points = Points(hits, 3, 5) * 2;
        Assert.Equal("2x", App.Text("tboxScoreMultplier"));
        Assert.Equal(points.ToString(), App.Text("tboxRemoteTotalPoints"));
        Assert.Equal(points + 50 + (hits > 3 ? 50 : 0), Stat("TotalPoints"));
        Assert.Equal(points, Stat("TotalPointsRemote"));
        Assert.Empty(Device.Errors);
    }

    [Fact]
    public void AGamePlayedOfflineAddsNoPoints()
    {
        // Offline, the game still plays and shows its points, but nothing reaches the totals or
        // history, and the menu stays at 0.
        Begin<ActivityRemote>(4, boolOnline: false);
        int hits = PlayRemote();
        Assert.Equal(Points(hits, 3, 5).ToString(), App.Text("tboxRemoteTotalPoints"));
        Assert.Equal(0, Stat("TotalPoints"));
        Assert.Equal(0, Stat("TotalPointsRemote"));
        Assert.Null(History());
        AssertMenuShows("btnExitToMainMenuRemote", 0);
    }
}
