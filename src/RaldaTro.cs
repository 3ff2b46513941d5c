/*
 * Reads and writes a Firebase Realtime Database through its REST client: a leaderboard under
 * "leaderboard" keyed by username, bonus code lists under "codes", and redemption records under
 * "redemptions". FetchLeaderboard reads every entry, sorts them by score descending, and publishes
 * the tenth score into MainActivity.intLowestLBScore. It also stores the player's points and fills
 * MainActivity's two leaderboard text views. FirebaseCodeCheck starts loading one code list into a
 * stored task and answers code checks from it once that task completes. Network failures are
 * swallowed throughout, leaving earlier values in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Firebase.Database;
using Firebase.Database.Query;
using Android_PsychicMiniGames;

namespace RaldaTro
{
    public class LeaderboardEntry
    {
        public string Name { get; set; }
        public int Score { get; set; }
    }

    public class FetchLeaderboard
    {
        public const string strDatabaseUrl = "https://psychic-mini-games.firebaseio.example/";
        const int intBoardSize = 10;
        readonly FirebaseClient firebase = new FirebaseClient(strDatabaseUrl);

        async Task<List<FirebaseObject<LeaderboardEntry>>> GetEntriesAsync()
        {
            var entries = await firebase.Child("leaderboard").OnceAsync<LeaderboardEntry>();
            // The whole node is downloaded and sorted on the client.
            return entries.OrderByDescending(e => e.Object.Score).ToList();
        }

        static int LowestScore(List<FirebaseObject<LeaderboardEntry>> entries)
        {
            // With 12 entries this is the score at index 9; with fewer than 10 it is 0, so any
            // score qualifies.
            return entries.Count >= intBoardSize ? entries[intBoardSize - 1].Object.Score : 0;
        }

        public async Task UpdateLeaderboardModeAsync()
        {
            try
            {
                if (MainActivity.boolOnline)
                {
                    // The deposit comes first, so the lowest score read afterwards already
                    // includes the player's new entry.
                    if (!string.IsNullOrEmpty(MainActivity.strName)) { await DepositHighScore(MainActivity.intPoints, MainActivity.strName, MainActivity.strUsername); }
                    MainActivity.intLowestLBScore = LowestScore(await GetEntriesAsync());
                }
            }
            catch { }
        }

        public async Task RetrieveLeaderboardAsync()
        {
            try
            {
                var entries = await GetEntriesAsync();
                string strNames = "", strScores = "";
                // Lists at most 10 entries; {0:n0} adds group separators, e.g. 12345 as 12,345 in
                // an English culture.
                for (int i = 0; i < entries.Count && i < intBoardSize; i++)
                {
                    strNames += (i + 1) + ". " + entries[i].Object.Name + System.Environment.NewLine;
                    strScores += string.Format("{0:n0}", entries[i].Object.Score) + System.Environment.NewLine;
                }
                MainActivity.tboxLeaderboard1.TextAlignment = TextAlignment.ViewStart;
                MainActivity.tboxLeaderboard1.Text = strNames.TrimEnd();
                MainActivity.tboxLeaderboard2.Text = strScores.TrimEnd();
                MainActivity.intLowestLBScore = LowestScore(entries);
            }
            catch { }
            // Outside the try, so the progress bar is hidden even when the fetch fails.
            MainActivity.pb.Visibility = ViewStates.Gone;
        }

        public async Task DepositHighScore(int score, string name, string username)
        {
            try
            {
                // PutAsync replaces whatever is at the username key, so each user has one entry,
                // overwritten even by a lower score.
                await firebase.Child("leaderboard").Child(username).PutAsync(new LeaderboardEntry { Name = name, Score = score });
            }
            catch { }
        }

        public async Task CleanUpLeaderboard(int lowest)
        {
            try
            {
                var entries = await GetEntriesAsync();
                // Only entries beyond the first ten and strictly below lowest are deleted; an
                // entry tied with it stays.
                foreach (var entry in entries.Skip(intBoardSize).Where(e => e.Object.Score < lowest))
                {
                    await firebase.Child("leaderboard").Child(entry.Key).DeleteAsync();
                }
            }
            catch { }
        }
    }

    public class FirebaseCodeCheck
    {
        readonly FirebaseClient firebase = new FirebaseClient(FetchLeaderboard.strDatabaseUrl);
        /// <summary>
        /// Starts as an already completed empty list, so CheckBonusCode called before
        /// PopulateCodeList returns false.
        /// </summary>
        Task<List<string>> taskCodes = Task.FromResult(new List<string>());

        // Not awaited by the caller; CheckBonusCode waits for the list instead.
        public void PopulateCodeList(int source)
        {
            taskCodes = LoadCodesAsync(source);
        }

        async Task<List<string>> LoadCodesAsync(int source)
        {
            try
            {
                // A missing node deserializes to null and becomes an empty list.
                return await firebase.Child("codes").Child(source.ToString()).OnceSingleAsync<List<string>>() ?? new List<string>();
            }
            catch { return new List<string>(); }
        }

        public async Task<bool> CheckBonusCode(string code)
        {
            List<string> lstCodes = await taskCodes;
            return lstCodes.Contains(code);
        }

        public async Task RedeemPoints(int cause, string details)
        {
            try
            {
                // POST stores the record under a key the database generates; the time is recorded
                // in UTC.
                await firebase.Child("redemptions").PostAsync(new { Cause = cause, Details = details, Time = DateTime.UtcNow });
            }
            catch { }
        }
    }
}
