// Stand-in for Unity's Social API (sign-in and leaderboards): a local user who signs in, and local boards that keep each board's best score.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        internal sealed class LocalUser : ILocalUser
        {
            internal int signIns;

            public bool authenticated { get; internal set; }

            public void Authenticate(Action<bool> callback)
            {
                signIns++;
                authenticated = true;
                if (callback != null)
                    callback(true);
            }
        }

        internal static LocalUser user = new LocalUser();

        // Best score of each board, by board id.
        internal static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        // Every report, in order.
        internal static readonly List<KeyValuePair<string, long>> reports = new List<KeyValuePair<string, long>>();
        // How many times the leaderboard screen was opened.
        internal static int leaderboardShown;

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reports.Add(new KeyValuePair<string, long>(board, score));
            long best;
            if (!bestScores.TryGetValue(board, out best) || score > best)
                bestScores[board] = score;
            if (callback != null)
                callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            leaderboardShown++;
        }

        // The boards and their best scores, one "board: score" a line, boards in name order.
        internal static string BoardsText()
        {
            var names = new List<string>(bestScores.Keys);
            names.Sort(StringComparer.Ordinal);
            var text = new StringBuilder();
            foreach (string name in names)
                text.Append(name).Append(": ").Append(bestScores[name]).Append('\n');
            return text.ToString();
        }

        internal static void Reset()
        {
            user = new LocalUser();
            bestScores.Clear();
            reports.Clear();
            leaderboardShown = 0;
        }
    }
}
