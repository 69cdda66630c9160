// Stand-in for the Google Play Games plug-in (sign-in, achievements, leaderboard). No game
// service is here: signing in always succeeds, and while signed in the reports are recorded
// in memory and answered true; while signed out they are answered false.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;

        bool signedIn;
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
        readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        /// <summary>
        /// Makes this platform the one Social reports to.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds here, and the callback runs before Authenticate returns. The
            // real plug-in asks the Play Games service, answers later and can answer false.
            signedIn = true;
            callback(true);
        }

        public void SignOut()
        {
            signedIn = false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (signedIn)
            {
                achievements[achievementID] = Math.Max(progress, achievements.GetValueOrDefault(achievementID));
            }
            callback(signedIn);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (signedIn)
            {
                achievementSteps[achievementID] = achievementSteps.GetValueOrDefault(achievementID) + steps;
            }
            callback(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn)
            {
                bestScores[board] = Math.Max(score, bestScores.GetValueOrDefault(board));
            }
            callback(signedIn);
        }

        public void ShowAchievementsUI()
        {
            // Prints the recorded progress instead of opening the Play Games achievements screen.
            Console.WriteLine("Achievements:");
            foreach (KeyValuePair<string, double> a in achievements)
            {
                Console.WriteLine("  " + a.Key + " " + a.Value + "%");
            }
            foreach (KeyValuePair<string, int> a in achievementSteps)
            {
                Console.WriteLine("  " + a.Key + " " + a.Value + " steps");
            }
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Console.WriteLine("Leaderboard " + leaderboardId + ": " + bestScores.GetValueOrDefault(leaderboardId));
        }
    }
}
