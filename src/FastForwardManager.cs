using System;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;
using ClashOfClickers.Event;

/// <summary>
/// This script handles the Fast Forward function.
/// It makes the checks if Fast Forward is available depending of several conditions and send event when Fast Forward is available or not.
/// </summary>
public class FastForwardManager : Singleton<FastForwardManager>
{
    /// <summary>
    /// Raised when Fast Forward becomes available or not
    /// </summary>
    public delegate void OnFastForwardChangeEventHandler(bool canFastForward);
    public event OnFastForwardChangeEventHandler OnFastForwardChange;

    /// <summary>
    /// Delegate for when The FastForward is perfemed and rewards are transferred.
    /// </summary>
    public delegate void FastForwardPerformedEventHandler();
    public event FastForwardPerformedEventHandler OnFastForwardPerformed;

    /// <summary>
    ///  Initializes FastForwardManger.
    /// </summary>
    public void Init()
    {
        // Runs before subscribing, so listeners attached earlier get the current availability at
        // startup.
        RecalculateFastForward();
        // Removing before adding keeps repeated Init calls from subscribing the handler twice.
        Singleton<EconomyManager>.Instance.OnShipTryLevelUp -= new EconomyManager.OnShipTryUpgradeEventHandler(OnShipTryLevelUpHandler);
        Singleton<EconomyManager>.Instance.OnShipTryLevelUp += new EconomyManager.OnShipTryUpgradeEventHandler(OnShipTryLevelUpHandler);
        Singleton<GameBattleManager>.Instance.OnBattleEndResult -= new GameBattleManager.BattleEndResultEventHandler(OnBattleEndResultHandler);
        Singleton<GameBattleManager>.Instance.OnBattleEndResult += new GameBattleManager.BattleEndResultEventHandler(OnBattleEndResultHandler);
    }

    public void CacheFastForwardParameters()
    {
        Singleton<EconomyManager>.Instance.CalculateFastForwardQuantities();
    }

    public bool CanPayFastForwardCost()
    {
        return Singleton<UserManager>.Instance.Resource1 >= Singleton<EconomyManager>.Instance.GetFastForwardCost(true);
    }

    public void DoFastForward()
    {
        // Cost is taken before the reward and stage change; callers are expected to check
        // CanPayFastForwardCost first, because nothing here checks it.
        Singleton<GameBuilderManager>.Instance.UpdateResource1(-Singleton<EconomyManager>.Instance.GetFastForwardCost(true), false);
        Singleton<GameBuilderManager>.Instance.UpdateResource2(Singleton<EconomyManager>.Instance.GetFastForwardReward(), true, true, "SkipStages");
        // The target stage is read after the cost and reward calls, so these quantities must come
        // from the cache rather than depend on the current stage.
        Singleton<UserManager>.Instance.SetStage(Singleton<EconomyManager>.Instance.GetFastForwardTargetStage());
        // Saves before recalculating, so the new stage is stored even if a listener throws.
        Singleton<UserManager>.Instance.SavePlayerData(false);
        // The stage jump shrinks the enemy level gap, so availability is recomputed and broadcast.
        RecalculateFastForward();
        if (OnFastForwardPerformed != null)
            OnFastForwardPerformed();
    }

    /// <summary>
    /// Checks Fast Forward condition
    /// </summary>
    public bool CheckCanFastForward()
    {
        int differenceEnemyLevels = Singleton<EconomyManager>.Instance.CalculateDifferenceLevelsForFastForward();

        // Requires a strictly larger gap than the minimum and at least one prestige; an equal gap
        // does not qualify.
        if (differenceEnemyLevels > EconomyManager.GlobalParameters.FastForwardMininumFactorEnemyLevelDistance &&
            Singleton<UserManager>.Instance.NumPrestigeDone > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Recalculate Fast Forward if available or not
    /// </summary>
    public void RecalculateFastForward()
    {
        if (CheckCanFastForward())
        {
            // Quantities are cached only when available, so cost and reward values stay from the
            // last available check otherwise.
            CacheFastForwardParameters();

        }

        // Evaluated again rather than reused from the first call, so the broadcast reflects state
        // after caching.
        NotifyOnFastForwardChange(CheckCanFastForward());
    }

    /// <summary>
    /// Notifies the on fast forward change.
    /// </summary>
    /// <param name="canFastForward">If set to <c>true</c> can fast forward.</param>
    private void NotifyOnFastForwardChange(bool canFastForward)
    {
        if (OnFastForwardChange != null)
            OnFastForwardChange(canFastForward);
    }

	/// <summary>
	/// Handles a ship level up attempt.
	/// If it succeeded, call RecalculateFastForward
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
    private void OnShipTryLevelUpHandler(bool success)
    {
        // Failed upgrades change nothing relevant, so recalculation is skipped.
        if (success)
        {
            RecalculateFastForward();
        }
    }

	/// <summary>
	/// Handles the battle end result event.
	/// If the battle finished in a victory, call RecalculateFastForward
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">Battle End Result Event argument.</param>
    private void OnBattleEndResultHandler(GameBattleManager sender, BattleEndResultEventArgs e)
    {
        // Only wins move the player forward, so losses leave availability unchanged.
        if (e.BattleWin)
        {   
            RecalculateFastForward();
        }  
    }

}
