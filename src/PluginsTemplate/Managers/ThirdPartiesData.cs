using System.Collections.Generic;
using ClashOfClickers.Managers;
using UnityEngine;

namespace PluginsTemplate.Managers
{
    /// <summary>
    /// The game's leaderboard is its stage: the high score is the best stage reached, or a higher
    /// score loaded from the leaderboard and kept in PlayerPrefs. Achievements are unlocked as soon
    /// as they are earned, so none are left pending here.
    /// </summary>
    public class ThirdPartiesData : IThirdPartiesData
    {
        private const string HighScoreKey = "HighScore";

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
            return new List<string>();
        }
    }
}
