using System;
using System.Collections.Generic;
using ClashOfClickers.Managers;
using UnityEngine;

namespace PluginsTemplate.Managers
{
    /// <summary>
    /// The game's leaderboard is its stage: the high score is the best stage reached, or a higher
    /// score loaded from the leaderboard and kept in PlayerPrefs. The achievements earned are kept in
    /// PlayerPrefs too, so that they can be sent again once the player is signed in.
    /// </summary>
    public class ThirdPartiesData : IThirdPartiesData
    {
        private const string HighScoreKey = "HighScore";
        private const string AchievementsKey = "Achievements";

        public string GetLeaderboardID()
        {
            return LeaderboardAchievementsManager.Instance.GetLeaderBoardId();
        }

        public int GetHighScore()
        {
            return Mathf.Max(PlayerPrefs.GetInt(HighScoreKey, 0), UserManager.Instance.RecordStage);
        }

        public void SetHighScore(int score)
        {
            PlayerPrefs.SetInt(HighScoreKey, score);
        }

        public List<string> GetUnlockedAchievements()
        {
            return new List<string>(PlayerPrefs.GetString(AchievementsKey, string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public void AddUnlockedAchievement(string id)
        {
            if (!GetUnlockedAchievements().Contains(id))
                PlayerPrefs.SetString(AchievementsKey, PlayerPrefs.GetString(AchievementsKey, string.Empty) + id + ";");
        }
    }
}
