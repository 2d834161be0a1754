// Stand-in for the Google Play Games plug-in: no service is reached. Sign-in succeeds with a local
// player; reported scores are kept for the run and LoadScores/LoadUsers answer from them by rank;
// the service's own screens do nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }
    public enum LeaderboardCollection { Public = 1, Social = 2 }
    public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }

    public class LeaderboardScoreData
    {
        public bool Valid { get; internal set; }
        public IScore PlayerScore { get; internal set; }
        public IScore[] Scores { get; internal set; }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform
    {
        class Profile : ILocalUser
        {
            public string userName { get; set; }
            public string id { get; set; }
            public Texture2D image { get; } = new Texture2D(2, 2);
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }

        class Score : IScore
        {
            public string leaderboardID { get; set; }
            public long value { get; set; }
            public string userID { get; set; }
            public int rank { get; set; }
        }

        static PlayGamesPlatform instance;
        readonly Profile player = new Profile { userName = "Player", id = "local-player" };
        readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
        public readonly HashSet<string> achievements = new HashSet<string>();

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());
        public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

        public ILocalUser localUser => player;
        public void SignOut() { player.authenticated = false; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!player.authenticated) { callback?.Invoke(false); return; }
            if (!boards.TryGetValue(board, out var scores)) boards[board] = scores = new Dictionary<string, long>();
            if (!scores.TryGetValue(player.id, out long best) || score > best) scores[player.id] = score;
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (player.authenticated && progress >= 100.0) achievements.Add(achievementID);
            callback?.Invoke(player.authenticated);
        }

        IScore[] Ranked(string board)
        {
            if (!boards.TryGetValue(board, out var scores)) return new IScore[0];
            return scores.OrderByDescending(s => s.Value)
                .Select((s, i) => (IScore)new Score { leaderboardID = board, userID = s.Key, value = s.Value, rank = i + 1 }).ToArray();
        }

        /// <summary>
        /// Unlike the real plug-in, which asks the service and calls back later, this stub calls
        /// back before returning and ignores the collection and time span, so every board shows the
        /// same kept scores. For PlayerCentered, rank 5 with 4 rows starts at index 2 (ranks 3 to
        /// 6), and a player with no score gets rank 0 and the top rows.
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            var ranked = Ranked(leaderboardId);
            var mine = ranked.FirstOrDefault(s => s.userID == player.id) ?? new Score { leaderboardID = leaderboardId, userID = player.id, rank = 0 };
            int first = start == LeaderboardStart.TopScores ? 0 : Math.Max(0, mine.rank - 1 - rowCount / 2);
            callback(new LeaderboardScoreData
            {
                Valid = player.authenticated,
                PlayerScore = mine,
                Scores = ranked.Skip(first).Take(rowCount).ToArray()
            });
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            callback(userIDs.Select(id => id == player.id ? player : (IUserProfile)new Profile { id = id, userName = id }).ToArray());
        }

        public void ShowAchievementsUI() { }
    }
}
