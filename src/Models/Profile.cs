/*
 * Per-player record that DataStore serializes into its JSON file. Lifetime counters, per-round
 * counters and cumulative challenge counters sit side by side, with PlayTime.
 */
using System;

namespace MyMaths.Models
{
    public class Profile
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public int Age { get; set; }
        public Class Class { get; set; }
        public Level Level { get; set; }
        public int Total { get; set; }
        public int Right { get; set; }
        public int Wrong { get; set; }

        /// <summary>
        /// StartChallenge zeroes these three; only Challenge-mode answers raise them, and
        /// CurrentRight decides promotion.
        /// </summary>
        public int CurrentTotal { get; set; }
        public int CurrentRight { get; set; }
        public int CurrentWrong { get; set; }

        /// <summary>
        /// Raised once per FinishChallenge call.
        /// </summary>
        public int ChallengeCount { get; set; }

        public int ChallengeRight { get; set; }
        public int ChallengeWrong { get; set; }

        public TimeSpan PlayTime { get; set; }
        public Profile()
        {
        }
    }
}
