// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms) and Google Play Games, a sign-in service
// that is not rebuilt: the machine's user signs in at once, and the scores and achievements reported
// are kept in memory for this start and printed when their screens are asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
    public static class Social {
        public static ISocialPlatform Active { get; set; }
        public static LocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static ILeaderboard CreateLeaderboard() => Active.CreateLeaderboard();
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms {
    public interface ISocialPlatform {
        LocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
    }
    public interface ILeaderboard {
        string id { get; set; }
        Score localUserScore { get; }
        void SetUserFilter(string[] userIDs);
        void LoadScores(Action<bool> callback);
    }
    public class Score {
        public int rank;
    }
    /// <summary>The machine's user: its name from the environment, a blank texture as its image.</summary>
    public class LocalUser {
        public bool authenticated { get; internal set; }
        public string userName => Environment.UserName;
        public string id => userName;
        public Texture2D image { get; } = new Texture2D(1, 1);
        public void Authenticate(Action<bool> callback) {
            authenticated = true;
            callback(true);
        }
    }
}

namespace GooglePlayGames.BasicApi {
    public class PlayGamesClientConfiguration {
        public class Builder {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame { }

namespace GooglePlayGames {
    using GooglePlayGames.BasicApi;
    using UnityEngine;

    public class PlayGamesPlatform : ISocialPlatform {
        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled;
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public LocalUser localUser { get; } = new LocalUser();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
            instance = new PlayGamesPlatform();
        }
        /// <summary>
        /// Unlike the Play Games plugin, whose Activate creates a default platform when none
        /// exists, this one returns null and leaves Social.Active null unless InitializeInstance
        /// ran first. Any later Social call then throws.
        /// </summary>
        public static PlayGamesPlatform Activate() {
            Social.Active = instance;
            return instance;
        }
        public bool IsAuthenticated() => localUser.authenticated;
        public void SignOut() {
            localUser.authenticated = false;
        }
        /// <summary>Keeps the player's best score on each board.</summary>
        public void ReportScore(long score, string board, Action<bool> callback) {
            scores[board] = Math.Max(score, scores.GetValueOrDefault(board, long.MinValue));
            callback(true);
        }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            achievements[achievementID] = progress;
            callback?.Invoke(true);
        }
        public ILeaderboard CreateLeaderboard() => new Leaderboard { platform = this };
        public void ShowLeaderboardUI() => Debug.Log("Leaderboards: " + string.Join(", ", scores.Select(p => p.Key + " " + p.Value)));
        public void ShowAchievementsUI() => Debug.Log("Achievements: " + string.Join(", ", achievements.Select(p => p.Key + " " + p.Value + "%")));

        class Leaderboard : ILeaderboard {
            internal PlayGamesPlatform platform;
            string[] userIDs = new string[0];
            public string id { get; set; }
            public Score localUserScore { get; private set; }
            public void SetUserFilter(string[] userIDs) {
                this.userIDs = userIDs;
            }
            /// <summary>Only the player's own scores are kept, so a player with a score here ranks 1.</summary>
            public void LoadScores(Action<bool> callback) {
                bool ranked = (userIDs.Length == 0 || userIDs.Contains(platform.localUser.id)) && platform.scores.ContainsKey(id);
                localUserScore = new Score { rank = ranked ? 1 : 0 };
                callback(true);
            }
        }
    }
}
