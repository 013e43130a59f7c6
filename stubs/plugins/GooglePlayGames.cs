// Stand-in for the Google Play Games plug-in, a sign-in service: sign-in succeeds, reported scores
// are kept per leaderboard, and ShowLeaderboardUI prints them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance;
        public readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public bool authenticated { get; private set; }
        public ILocalUser localUser { get { return this; } }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(System.Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, System.Action<bool> callback)
        {
            if (!scores.ContainsKey(board)) scores[board] = new List<long>();
            scores[board].Add(score);
            // The callback runs at once, before ReportScore returns, whereas the real plug-in
            // answers after its network request ends.
            callback(true);
        }

        public void ShowLeaderboardUI(string board)
        {
            var reported = scores.TryGetValue(board, out var list) ? list.OrderByDescending(s => s) : Enumerable.Empty<long>();
            Engine.Log("leaderboard " + board + ": " + string.Join(", ", reported));
        }
    }
}
