using System.Collections.Generic;

namespace PluginsTemplate.Managers
{
    /// <summary>
    /// The game's data that the native managers hand to third parties: the leaderboard, the high
    /// score and the achievements already unlocked.
    /// </summary>
    public interface IThirdPartiesData
    {
        string GetLeaderboardID();
        int GetHighScore();
        void SetHighScore(int score);
        List<string> GetUnlockedAchievements();
        void AddUnlockedAchievement(string id);
    }
}
