// Stand-in for the Google Play Games plugin: PlayGamesPlatform as Unity's active social platform.
// Sign-in always succeeds; reported scores are kept per leaderboard and the board prints them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration()
        {
        }

        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in takes no user step, and the callback runs before Authenticate returns. The
            // plugin calls it only when its sign-in flow ends.
            authenticated = true;
            PlayGamesPlatform.Trace("signed in");
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        private readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        /// <summary>
        /// config is ignored, so nothing set through the builder changes how this platform acts,
        /// unlike the plugin, which applies it.
        /// </summary>
        private PlayGamesPlatform(PlayGamesClientConfiguration config)
        {
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
                }
                return instance;
            }
        }

        // The first configuration wins, as the plugin keeps one instance.
        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform(config);
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        // Every score reported while signed in, per leaderboard id, in the order reported.
        public IReadOnlyDictionary<string, List<long>> Scores
        {
            get { return scores; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                List<long> list;
                if (!scores.TryGetValue(board, out list))
                {
                    list = new List<long>();
                    scores[board] = list;
                }
                list.Add(score);
            }
            Trace("score " + score + " to " + board + (ok ? "" : " refused: not signed in"));
            if (callback != null)
            {
                callback(ok);
            }
        }

        public void ShowLeaderboardUI(string board)
        {
            if (!user.authenticated)
            {
                Debug.Log("Play Games: leaderboard " + board + " needs a signed-in user");
                return;
            }
            List<long> list;
            scores.TryGetValue(board, out list);
            if (list == null || list.Count == 0)
            {
                Debug.Log("Play Games: leaderboard " + board + ": no scores yet");
                return;
            }
            Debug.Log("Play Games: leaderboard " + board + ": " + string.Join(", ", list.OrderByDescending(s => s)));
        }

        internal static void Trace(string text)
        {
            if (DebugLogEnabled)
            {
                Debug.Log("Play Games: " + text);
            }
        }

        // Back to a fresh launch: nobody signed in, no scores, a new instance on next use.
        internal static void Reset()
        {
            if (instance != null)
            {
                instance.user.authenticated = false;
                instance.scores.Clear();
            }
            instance = null;
            DebugLogEnabled = false;
        }
    }
}
