/*
 * Turns game events into analytics hits: each public method picks a category and an action, and
 * Send joins the remaining details with "_" into one label for the bridge. The frame-rate helpers
 * are static and share two fields holding the frame count and real time of the last restart.
 * RestartFPSCalculation must therefore be called at the start of the span being measured.
 */
using System.Collections.Generic;
using AlleTro;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using UnityEngine;

namespace PluginsTemplate.Managers
{
    /// <summary>
    /// Sends the game's screens and events to analytics through the bridge, each as a category, an
    /// action and a label whose parts are joined with "_".
    /// </summary>
    public class AnalyticsManager : Manager<AnalyticsManager>
    {
        /// <summary>
        /// Both fields are zero until the first restart, so a reading taken before then covers the
        /// time since the app started.
        /// </summary>
        private static int _fpsStartFrame;
        private static float _fpsStartTime;

        #region FPS

        public static void RestartFPSCalculation()
        {
            // Real time rather than scaled game time, so pausing or slowing the time scale does
            // not skew the rate.
            _fpsStartFrame = Time.frameCount;
            _fpsStartTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// The average frame rate since the last RestartFPSCalculation, rounded, and 0 when no time
        /// has passed. As a suffix it reads "_FPS" and the rate, to be appended to an event name.
        /// </summary>
        public static string GetAnalyticsFPSString(bool asSuffix = false)
        {
            float seconds = Time.realtimeSinceStartup - _fpsStartTime;
            // Frames divided by seconds: 600 frames in 10 seconds rounds to 60, giving "60", or
            // "_FPS60" as a suffix. The zero guard avoids dividing by zero right after a restart.
            int fps = seconds > 0f ? Mathf.RoundToInt((Time.frameCount - _fpsStartFrame) / seconds) : 0;
            return asSuffix ? "_FPS" + fps : fps.ToString();
        }

        #endregion

        #region Screens

        /// <summary>
        /// With withFPS the label carries the frame rate measured since the last restart.
        /// </summary>
        public void SendScreen(string screenName, bool withFPS = false)
        {
            // Without FPS the label is an empty string; with it, the label is the bare rate, not
            // the suffix form.
            Send("Screen", screenName, withFPS ? GetAnalyticsFPSString() : string.Empty);
        }

        public void SendEventLoadScreen()
        {
            // No label parts are given, so the label sent is empty.
            Send("Loading", "LoadScreen");
        }

        public void SendEventNubes(bool toBattle, string duration)
        {
            Send("Clouds", toBattle ? "ToBattle" : "ToBuilder", duration);
        }

        #endregion

        #region Tutorial

        public void SendEventTutorial(string step, string action)
        {
            Send("Tutorial", step, action);
        }

        public void SendEventPostTutorial(string lesson, bool start)
        {
            Send("PostTutorial", lesson, start ? "Start" : "End");
        }

        #endregion

        #region Economy

        public void SendEventBalanceCurrency(bool gain, string source, string currency, string amount, string balance)
        {
            // The action joins the currency and direction, and the label joins the rest. Gaining
            // "Gold" from "Shop", 100 with 500 left, sends Balance / Gold_Gain / Shop_100_500.
            Send("Balance", currency + (gain ? "_Gain" : "_Spend"), source, amount, balance);
        }

        public void SendEventBalanceItems(bool gain, string source, string item, int amount, int balance)
        {
            Send("Balance", item + (gain ? "_Gain" : "_Spend"), source, amount, balance);
        }

        public void SendEventUpgrade(int upgradeIndex, int level)
        {
            Send("Upgrade", "Level", upgradeIndex, level);
        }

        public void SendEventPerk(int perksLevel, int upgradeIndex)
        {
            // The label puts the upgrade index before the perk level, the reverse of the parameter
            // order, matching the Level event's index-first layout.
            Send("Upgrade", "Perk", upgradeIndex, perksLevel);
        }

        public void SendEventShipLevelUp(int level)
        {
            Send("Ship", "LevelUp", level);
        }

        public void SendEventRealMoneyPurchase(string productId, int quantity, string place, float price, string currencyCode)
        {
            // The label order differs from the parameter order: place, quantity, price, then
            // currency code. The price float is written in the current culture's number format.
            Send("Purchase", productId, place, quantity, price, currencyCode);
        }

        public void SendEventGacha(DocGacha gacha, DocGachaReward reward)
        {
            Send("Gacha", gacha.AnalName, reward.Type, reward.SubType, reward.Rarity, reward.Count);
        }

        public void SendEventPrestige(int prestigeNumber, CocInt prestigePoints, int stage)
        {
            // The prestige number is the action, so each prestige count is its own action. The
            // points print as CocInt's plain digits.
            Send("Prestige", prestigeNumber.ToString(), prestigePoints, stage);
        }

        public void SendEventTreePoints(CocInt price, float value, string skillType)
        {
            Send("SkillTree", skillType, value, price);
        }

        public void SendEventMerchant(bool accepted, bool doubled, string offering, float value)
        {
            // Accept or Discard is the action. The label is offering, value, then "2x" when
            // doubled, else "1x".
            Send("Merchant", accepted ? "Accept" : "Discard", offering, value, doubled ? "2x" : "1x");
        }

        #endregion

        #region Ads

        public void SendEventAds(string adType, string tag)
        {
            Send("Ads", adType, tag);
        }

        public void SendEventRewardedAds(string adType, string place, string offering, float value, bool doubled = false)
        {
            // Shares the Ads category with SendEventAds; this label adds offering, value and the
            // 2x/1x marker after the place.
            Send("Ads", adType, place, offering, value, doubled ? "2x" : "1x");
        }

        #endregion

        #region Heroes

        public void SendEventHeroUpgrade(User.HeroData hero, int baseLevel, List<int> mergedRanks)
        {
            // The merged ranks join with "-" inside one label part, so ranks 1, 2 and 3 give
            // "1-2-3". An empty list leaves the label ending in "_".
            Send("Hero", "Upgrade", hero.Id, baseLevel, hero.Level, string.Join("-", mergedRanks));
        }

        public void SendEventHeroAscend(User.HeroData hero)
        {
            Send("Hero", "Ascend", hero.Id, hero.Rank);
        }

        public void SendEventHeroDead(User.HeroData hero)
        {
            Send("Hero", "Dead", hero.Id, hero.NumBattlesBeforeDead);
        }

        public void SendEventSkillUsed(string skill, User.HeroData hero)
        {
            Send("Hero", "Skill", skill, hero.Id, hero.Level);
        }

        public void SendEventHeroUsed(User.HeroData hero)
        {
            Send("Hero", "Used", hero.Id, hero.NumBattlesBeforeDead);
        }

        #endregion

        #region Battle and rating

        /// <summary>
        /// The label holds the stage, the levels, the tries, for each troop type the spawned count
        /// against the recruited (or expected) count, the time wasted and the frame rate.
        /// </summary>
        public void SendEventEndBattle(GameBattleManager.GameBattleState result, int stage, int unitLevel, int enemyUnitLevel, int tries,
            int alliesSpawnedA, int alliesA, int alliesSpawnedB, int alliesB, int alliesSpawnedC, int alliesC,
            int enemiesSpawnedA, int enemiesA, int enemiesSpawnedB, int enemiesB, int enemiesSpawnedC, int enemiesC,
            float timeWasted, string fps)
        {
            // The result enum's name is the action. Each troop part reads spawned over total, such
            // as "3/5".
            Send("Battle", result.ToString(), stage, unitLevel, enemyUnitLevel, tries,
                alliesSpawnedA + "/" + alliesA, alliesSpawnedB + "/" + alliesB, alliesSpawnedC + "/" + alliesC,
                enemiesSpawnedA + "/" + enemiesA, enemiesSpawnedB + "/" + enemiesB, enemiesSpawnedC + "/" + enemiesC,
                timeWasted, fps);
        }

        public void SendEventPopupRating(string answer, string detonator, int timesShown, int hoursSinceInstall, int answerTimes)
        {
            Send("Rating", answer, detonator, timesShown, hoursSinceInstall, answerTimes);
        }

        #endregion

        private void Send(string category, string action, params object[] label)
        {
            // Label objects are joined through their ToString, so Send("Ship", "LevelUp", 12)
            // sends the label "12", and no parts give an empty label.
            Bridge.logEventGoogleAnalytics(category, action, string.Join("_", label));
        }
    }
}
