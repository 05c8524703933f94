/*
 * Handles the prestige reset and the values reported around it. Prestige points come from
 * EconomyManager, and the two prestige resources are the user's recorded values multiplied by
 * factors from global parameters. On the OnPrestige event it counts the prestige and reports it,
 * then grants the points. It then resets upgrades, produced units, the ship and resource 1,
 * returns the user to stage 1 and saves.
 */
using System;
using System.Collections.Generic;
using TaldeNor.DesignPatterns;
using ClashOfClickers;
using UnityEngine;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.UI;
using ClashOfClickers.Managers;

public class PrestigeManager : Singleton<PrestigeManager>
{
    Dictionary<int, float> _enemyArmyPotential;

    // ----------------------------------------------//
    // ----------------------------------------------//
    public void Init()
    {
        // Removing before adding keeps a repeated Init from subscribing twice.
        BuilderPrefightScreenController.ScreenController.OnBattleBegin -= OnBattleBeginHandler;
        BuilderPrefightScreenController.ScreenController.OnBattleBegin += OnBattleBeginHandler;

        GameBuilderManager.Instance.OnPrestige -= OnPrestigeHandler;
        GameBuilderManager.Instance.OnPrestige += OnPrestigeHandler;
    }
    // ----------------------------------------------//
    // ----------------------------------------------//
    public CocInt GetPrestigePrestigePoints()
    {
        // Returns the base points unchanged.
        return GetBasePrestigePoints();
    }
    // ----------------------------------------------//
    // ----------------------------------------------//
    public CocInt GetBasePrestigePoints()
    {
        return EconomyManager.Instance.CalculateBasePrestigePoints();
    }
    // ----------------------------------------------//
    // ----------------------------------------------//
    public int GetPrestigeStage()
    {
        // Stage the user returns to on prestige; always 1.
        return 1;
    }
    // ----------------------------------------------//
    // ----------------------------------------------//
    public CocInt GetPrestigeResource1()
    {
        return UserManager.Instance.RecordPrestigeResource1 * EconomyManager.GlobalParameters.PrestigeResource1Factor;
    }
    // ----------------------------------------------//
    // ----------------------------------------------//
    public CocInt GetPrestigeResource2()
    {
        return UserManager.Instance.RecordPrestigeResource2 * EconomyManager.GlobalParameters.PrestigeResource2Factor;
    }
    // ----------------------------------------------//
    // ----------------------------------------------//
    private void OnPrestigeHandler(object sender, System.EventArgs e)
    {
        UserManager.Instance.NumPrestigeDone++;
        // The points are computed before any reset below and computed again for
        // UpdatePrestigePoints.
        Singleton<PluginsTemplate.Managers.AnalyticsManager>.Instance.SendEventPrestige(UserManager.Instance.NumPrestigeDone + 1, GetPrestigePrestigePoints(), UserManager.Instance.Stage);

        GameBuilderManager.Instance.UpdatePrestigePoints(GetPrestigePrestigePoints(), true);
        EconomyManager.Instance.ResetUpgrades();

        BuilderPrefightScreenController.ScreenController.UnProduceAllUnit(false);

        EconomyManager.Instance.ResetShip();
        GameBuilderManager.Instance.ResetResource1();
        UserManager.Instance.SetStage(GetPrestigeStage());
        BuilderHUDScreenController.ScreenController.UpdateProgress();

        // The current Resource2 total is kept as the previous total once the reset steps are done.
        UserManager.Instance.SetPreviousResource2Total(UserManager.Instance.Resource2Total);

        // Saving comes last, so the saved data includes every reset above.
        UserManager.Instance.SavePlayerData(false);
    }
    // ----------------------------------------------//
    // ----------------------------------------------//
    private void OnBattleBeginHandler(BuilderPrefightScreenController sender, System.EventArgs e)
    {
    }
	
}
