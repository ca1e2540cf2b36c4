// Stands in for UnityEngine.Social, the front of the game service (Google Play Games / Game Center),
// backed here by a local, in-memory server: sign-in succeeds for one local player, the scores
// reported are the scores loaded (one best score per player and board, best first, ranked 1..n).
// Every call answers at once (the callback runs before the call returns).
//
// Host knobs (public static, reset by HostReset):
//   Social.SignInSucceeds  - false makes Authenticate answer false (the service refuses sign-in).
//   Social.HostAddScore(board, userId, userName, value) - another player's score on a board.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static bool SignInSucceeds = true;
        /// <summary>The one local player, once signed in.</summary>
        const string LocalUserId = "local", LocalUserName = "Player";

        static LocalUser user = new LocalUser();
        // board id -> user id -> best value
        static Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
        // user id -> user name
        static Dictionary<string, string> names = new Dictionary<string, string>();

        static void HostReset()
        {
            SignInSucceeds = true;
            user = new LocalUser();
            boards.Clear();
            names.Clear();
        }

        public static ILocalUser localUser => user;

        public static void HostAddScore(string board, string userId, string userName, long value)
        {
            names[userId] = userName;
            Post(board, userId, value);
        }

        public static ILeaderboard CreateLeaderboard() => new Leaderboard();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated && board != null;
            if (ok) Post(board, user.id, score);
            EngineHost.Record("social", "report score " + score + " to " + board + (ok ? "" : " refused: not signed in"));
            callback?.Invoke(ok);
        }

        /// <summary>Answers the profiles of the known ids, in the order asked.</summary>
        public static void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
        {
            var found = userIds.Where(names.ContainsKey)
                .Select(i => (IUserProfile)new UserProfile(i, names[i])).ToArray();
            callback?.Invoke(found);
        }

        public static void ShowLeaderboardUI()
        {
            EngineHost.Record("social", "leaderboard UI shown");
        }

        static void Post(string board, string userId, long value)
        {
            if (!boards.TryGetValue(board, out var scores)) boards[board] = scores = new Dictionary<string, long>();
            if (!scores.TryGetValue(userId, out long best) || value > best) scores[userId] = value;
        }

        static IScore[] Ranked(string board)
        {
            if (board == null || !boards.TryGetValue(board, out var scores)) return new IScore[0];
            return scores.OrderByDescending(s => s.Value)
                .Select((s, i) => (IScore)new Score(s.Key, s.Value, i + 1)).ToArray();
        }

        class UserProfile : IUserProfile
        {
            public UserProfile(string id, string userName) { this.id = id; this.userName = userName; }
            public string id { get; }
            public string userName { get; }
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string id => authenticated ? LocalUserId : "0";
            public string userName => authenticated ? LocalUserName : "";

            public void Authenticate(Action<bool> callback)
            {
                authenticated = SignInSucceeds;
                if (authenticated) names[LocalUserId] = LocalUserName;
                EngineHost.Record("social", authenticated ? "signed in as " + LocalUserName : "sign-in refused");
                callback?.Invoke(authenticated);
            }
        }

        class Score : IScore
        {
            public Score(string userID, long value, int rank) { this.userID = userID; this.value = value; this.rank = rank; }
            public string userID { get; }
            public long value { get; }
            public int rank { get; }
            public string formattedValue => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        class Leaderboard : ILeaderboard
        {
            public string id { get; set; }
            public IScore[] scores { get; private set; } = new IScore[0];

            public void LoadScores(Action<bool> callback)
            {
                bool ok = user.authenticated;
                scores = ok ? Ranked(id) : new IScore[0];
                callback?.Invoke(ok);
            }
        }
    }
}
