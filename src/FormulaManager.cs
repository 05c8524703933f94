/*
 * Wraps a DocumentManager that holds the game's data tables and computes economy and battle values
 * from those tables and from the live state of the UserManager, HeroesManager, EconomyManager and
 * BehaviourModifiersManager singletons. Init must run first, because it creates the
 * DocumentManager that every table accessor and forwarded event goes through. Most per-level
 * formulas read a table row while the level is inside the table and switch to a geometric or
 * linear formula from global parameters once it is past the end. "AtLevel" methods build a value
 * from scratch, and the matching "Next" methods advance an already computed value by one step. The
 * only state kept between calls is the random seed used for enemy unit ratios past the table, plus
 * a cached reward sum.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using ClashOfClickers;
using ClashOfClickers.Documents;
using static ClashOfClickers.Documents.User;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;

public class FormulaManager
{
    /// <summary>
    /// Weight of one unit per unit level in the army potential formula, shared by the ally and
    /// enemy potential calculations.
    /// </summary>
    private const float _unitsWeightPotential = 1.0f;

    /// <summary>
    /// Null until Init runs, so every accessor, forwarded event and table-based formula needs Init
    /// to have been called first.
    /// </summary>
    private DocumentManager documentManager;
    private CocInt _cacheRewardUpToStage;
    /// <summary>
    /// Seed for the enemy unit ratios of stages beyond the EnemyArmy table. It stays 0 until
    /// UpdateSeedRandomUnits is first called.
    /// </summary>
    private int _seedRandomUnits;

    
    public FormulaManager ( )
    {
      
    }

    /// <summary>
    /// The int overload of Random.Range excludes its upper bound, so the seed is in 0..999. Every
    /// stage beyond the table reuses this seed, so they all share one ratio split until this is
    /// called again.
    /// </summary>
    public void UpdateSeedRandomUnits ( )
    {
        _seedRandomUnits = UnityEngine.Random.Range (0, 1000);
    }

    #region DocumentManager 

    /// <summary>
    /// Pass-through accessors to the DocumentManager tables. Index ranges and behaviour on bad
    /// indices are those of DocumentManager.
    /// </summary>
    public DocComboFight ComboFight { get { return documentManager.ComboFight; } }
    public IList <DocOffering> Offerings { get { return documentManager.Offerings; } }
    public DocComboTotem ComboTotem { get { return documentManager.ComboTotem; } }
    public DocBuilderCrowReward BuilderCrowReward { get { return documentManager.BuilderCrowReward; } }

    public DocBattleRewardCriticalHit BattleRewardCriticalHit { get { return documentManager.BattleRewardCriticalHit; } }

    public DocUpgradePerk GetUpgradePerks (int index)
    {
        return documentManager.GetUpgradePerks (index);
    }
    public int GetUpgradePerksCount ( )
    {
        return documentManager.GetUpgradePerksCount ( );
    }

    public DocBuildingLevel GetBuildingLevels (int index)
    {
        return documentManager.GetBuildingLevels (index);
    }
    public int GetBuildingLevelsCount ( )
    {
        return documentManager.GetBuildingLevelsCount ( );
    }

    public DocOffering GetOfferings (int index)
    {
        return documentManager.GetOfferings (index);
    }
    public int GetOfferingsCount ( )
    {
        return documentManager.GetOfferingsCount ( );
    }

    public DocBehaviourModifier GetBehaviourModifiers (int index)
    {
        return documentManager.GetBehaviourModifiers (index);
    }
    public int GetBehaviourModifiersCount ( )
    {
        return documentManager.GetBehaviourModifiersCount ( );
    }

    public DocMetaSkill GetMetaSkills (int index)
    {
        return documentManager.GetMetaSkills (index);
    }
    public int GetMetaSkillsCount ( )
    {
        return documentManager.GetMetaSkillsCount ( );
    }

    public DocHero GetHeroes (int heroType)
    {
        return documentManager.GetHeroes (heroType);
    }
    public int GetHeroesCount ( )
    {
        return documentManager.GetHeroesCount ( );
    }

    public List <DocSkillsUpgradeRequisites> GetSkillsUpgradeRequisites (int index)
    {
        return documentManager.GetSkillsUpgradeRequisites (index);
    }

    public List <DocHeroesAffinity> GetHeroesAffinity (int index)
    {
        return documentManager.GetHeroesAffinity (index);
    }

    public DocGachaReward GetGachaReward (int gachaIndex, int rewardIndex)
    {
        return documentManager.GetGachaReward (gachaIndex, rewardIndex);
    }
    public int GetGachaRewardsCount (int gachaIndex)
    {
        return documentManager.GetGachaRewardsCount (gachaIndex);
    }

    public DocGacha GetGacha (int gachaIndex)
    {
        return documentManager.GetGacha (gachaIndex);
    }
    public int GetGachasCount ( )
    {
        return documentManager.GetGachasCount ( );
    }

    public DocShopGems GetShopGems (int index)
    {
        return documentManager.GetShopGems (index);
    }
    public int GetShopGemsCount ( )
    {
        return documentManager.GetShopGemsCount ( );
    }

    public DocShopItems GetShopItems (int index)
    {
        return documentManager.GetShopItems (index);
    }
    public int GetShopItemsCount ( )
    {
        return documentManager.GetShopItemsCount ( );
    }

    public DocUpgradeResources GetUpgradeResources (int index)
    {
        return documentManager.GetUpgradeResources (index);
    }
    public int GetUpgradeResourcesCount ( )
    {
        return documentManager.GetUpgradeResourcesCount ( );
    }
    
    public DocParametersTiersHeroesRanks GetParametersTiersHeroesRanks (int index)
    {
        return documentManager.GetParametersTiersHeroesRanks (index);
    }
    public int GetParametersTiersHeroesRanksCount ( )
    {
        return documentManager.GetParametersTiersHeroesRanksCount ( );
    }
    
    public DocUnitStats GetUnitsStats (int index)
    {
        return documentManager.GetUnitsStats (index);
    }
    public int GetUnitsStatsCount ( )
    {
        return documentManager.GetUnitsStatsCount ( );
    }
    
    public int GetEnemyHeroesCount ( )
    {
        return documentManager.GetEnemyHeroesCount ( );
    }
    public int GetEnemyPowerupsCount ( )
    {
        return documentManager.GetEnemyPowerupsCount ( );
    }

    public DocEnemyArmy GetEnemyArmy (int index)
    {
        return documentManager.GetEnemyArmy (index);
    }
    public int GetEnemyArmyCount ( )
    {
        return documentManager.GetEnemyArmyCount ( );
    }

    public DocIAEnemy GetIaEnemyUseHeroOptions (int index)
    {
        return documentManager.GetIaEnemyUseHeroOptions (index);
    }
    public int GetIaEnemyUseHeroOptionsCount ( )
    {
        return documentManager.GetIaEnemyUseHeroOptionsCount ( );
    }

    public DocIAEnemy GetIaEnemyUsePowerupOptions (int index)
    {
        return documentManager.GetIaEnemyUsePowerupOptions (index);
    }
    public int GetIaEnemyUsePowerupOptionsCount ( )
    {
        return documentManager.GetIaEnemyUsePowerupOptionsCount ( );
    }

    public DocCollectible GetCollectible (int index)
    {
        return documentManager.GetCollectible (index);
    }
    public int GetCollectiblesCount ( )
    {
        return documentManager.GetCollectiblesCount ( );
    }


    /// <summary>
    /// Handlers are attached directly to the DocumentManager's event, so subscribing before Init
    /// dereferences a null documentManager.
    /// </summary>
    public event DocumentManager.LoadDataFinishEventHandler OnLoadDataFinish
    {
        add { documentManager.OnLoadDataFinish += value; }
        remove { documentManager.OnLoadDataFinish -= value; }
    }

    

    public event DocumentManager.NewDataDownloadedEventHandler OnNewDataDownloaded
    {
        add { documentManager.OnNewDataDownloaded += value; }
        remove { documentManager.OnNewDataDownloaded -= value; }
    }
    public string CurrentDataVersion { get { return documentManager.CurrentDataVersion; } }
    public bool ErrorReadingResources { get { return documentManager.ErrorReadingResources; } }
    public DocGlobalParameters GlobalParameters { get { return documentManager.GlobalParameters; } }

    #endregion

    /// <summary>
    /// Adds the DocumentManager as a component on the spreadsheet object's GameObject and
    /// initialises it with that same spreadsheet. Each call adds a new component.
    /// </summary>
    public void Init (AlleTro.GoogleSpreadsheet gss)
    {
        documentManager = gss.gameObject.AddComponent <DocumentManager> ( );
        documentManager.Init (gss);
        // Removing the handler before adding it keeps exactly one subscription on HeroesManager
        // even if Init is called more than once.
        Singleton <HeroesManager>.Instance.OnPlayerLevelChange -= OnPlayerLevelChangeHandler;
        Singleton <HeroesManager>.Instance.OnPlayerLevelChange += OnPlayerLevelChangeHandler;
    }

    public void LoadData ( )
    {
        documentManager.LoadData ( );
    }

    /// <summary>
    /// Sums the potential of the player's heroes and units. Each ally hero scores weight × (rank+1)
    /// × (level+1). If there are more heroes than deck slots, only the strongest ones that fit the
    /// deck are counted. Units add ship strength × (UnitLevel+1) × unit weight.
    /// </summary>
    public float CalculateAllyArmyPotential ( )
    {
        List <float> herosPotential = new List <float> ( );
        // Rank and level are read back through GetAllyHeroDataById for each entry, while the hero
        // type comes from the enumerated value.
        Dictionary <int, HeroData>.Enumerator enumerator = Singleton <UserManager>.Instance.GetAllyHeroDataEnumerator ( );
        while (enumerator.MoveNext ( ))
        {
            KeyValuePair <int, HeroData> item = enumerator.Current;
            float heroPotential = CalculateHeroPotential (GetHeroes ((int) item.Value.Type).Weight, Singleton <UserManager>.Instance.GetAllyHeroDataById (item.Value.Id).Rank, Singleton <UserManager>.Instance.GetAllyHeroDataById (item.Value.Id).Level);
            herosPotential.Add (heroPotential);
        }

        // Sorting in descending order and cutting the list at the deck length leaves the
        // deck-sized set of highest potentials. Example: with 3 deck slots and potentials 5, 12,
        // 8, 20, the list is cut to 20, 12, 8.
        if (herosPotential.Count > Singleton <HeroesManager>.Instance.DeckPlayerHeroes.Length)
        {
            herosPotential.Sort((x, y)  => x > y ? -1 : 1);
            herosPotential.RemoveRange (Singleton <HeroesManager>.Instance.DeckPlayerHeroes.Length, (herosPotential.Count - Singleton <HeroesManager>.Instance.DeckPlayerHeroes.Length));
        }

        // Ship strength at its current level is passed as the unit amount, and the user's
        // UnitLevel is passed as the unit level.
        return CalculateArmyPotential (herosPotential, _unitsWeightPotential, Singleton <EconomyManager>.Instance.GetShipStrengthCurrentLevel ( ), Singleton <UserManager>.Instance.UnitLevel);
    }

    /// <summary>
    /// Builds the enemy counterpart of the army potential. Heroes come from the DocEnemyHeroes row
    /// chosen for the stage, and all of them use that row's single Level. The unit term is taken
    /// from the UserManager's current Stage, so only the hero term depends on the stage argument.
    /// </summary>
    public float CalculateEnemyArmyPotential (int stage)
    {
        List <float> herosPotential = new List <float> ( );

        float heroPotential;
        DocEnemyHeroes enemyHeroes = GetDocEnemyHeroes (stage);
        int[] heroes = enemyHeroes.Heroes;
        int[] ranks = enemyHeroes.Ranks;
        int level = enemyHeroes.Level;
        // Heroes and Ranks are paired by index. A hero with no matching rank entry is skipped, so
        // a row with 4 heroes and 3 ranks contributes 3 potentials.
        for (int index = 0; index < heroes.Length; index++)
        {
            if (index < ranks.Length)
            {
                heroPotential = CalculateHeroPotential (GetHeroes (heroes [index]).Weight, ranks [index], level);
                herosPotential.Add (heroPotential);
            }
        }

        // Same trimming as the ally side, but limited by the number of enemy deck slots.
        if (herosPotential.Count > Singleton <HeroesManager>.Instance.DeckEnemyHeroes.Length)
        {
            herosPotential.Sort((x, y)  => x > y ? -1 : 1);
            herosPotential.RemoveRange (Singleton <HeroesManager>.Instance.DeckEnemyHeroes.Length, (herosPotential.Count - Singleton <HeroesManager>.Instance.DeckEnemyHeroes.Length));
        }

        return CalculateArmyPotential (herosPotential, _unitsWeightPotential, Singleton <EconomyManager>.Instance.GetEnemyArmyAtLevel (Singleton <UserManager>.Instance.Stage).EnemyAmount, Singleton<EconomyManager>.Instance.GetEnemyUnitLevel (Singleton <UserManager>.Instance.Stage));
    }

    /// <summary>
    /// Prestige points earned in the current run. The Resource2 total and the previous total are
    /// each clamped at 0 and passed through CocInt.NThRootBisection with n = 2. The result is the
    /// difference between the two.
    /// </summary>
    public CocInt CalculateBasePrestigePoints ( )
    {
        CocInt result = Singleton<UserManager>.Instance.Resource2Total;
        result = result < (CocInt) 0 ? (CocInt) 0 : result;
        // The negative check is repeated after the root call, so a negative result from it becomes
        // 0 before the subtraction.
        result = CocInt.NThRootBisection (result, 2);
        if (result < (CocInt) 0)
        {
            result = (CocInt) 0;
        }

        CocInt resultPrevious = (CocInt)0;
        // A previous total of zero or below leaves the subtracted part at 0, so the whole current
        // root counts.
        if (Singleton<UserManager>.Instance.PreviousResource2Total > (CocInt)0)
        {
            resultPrevious = Singleton<UserManager>.Instance.PreviousResource2Total;
            resultPrevious = resultPrevious < (CocInt)0 ? (CocInt)0 : resultPrevious;
            resultPrevious = CocInt.NThRootBisection(resultPrevious, 2);
            if (resultPrevious < (CocInt)0)
            {
                resultPrevious = (CocInt)0;
            }
        }
        return result - resultPrevious;
    }
    
    /// <summary>
    /// GlobalParameters.PrestigeMultFactorOrbUpgradeSpeed × (1 + behaviour prestige modifier + perk
    /// prestige modifier). Both modifiers add to one shared base of 1 rather than multiplying each
    /// other.
    /// </summary>
    public float CalculatePrestigeMultiplierBase ( )
    {
        return GlobalParameters.PrestigeMultFactorOrbUpgradeSpeed * 
            (1f + 
            (Singleton<BehaviourModifiersManager>.Instance.ResPrestigeModifierValue + 
            Singleton<EconomyManager>.Instance.GetPerkModifierValue(EconomyManager.PerkTypes.PerkPrestigeModifier, 0, 0)));
    }

    /// <summary>
    /// Linear in lifetime prestige points: 1 + base × points. Example: base 0.1 and 50 lifetime
    /// points give 6.
    /// </summary>
    public CocInt CalculatePrestigeMultiplier ( )
    {
        return 1 + (CalculatePrestigeMultiplierBase ( ) * Singleton<UserManager>.Instance.LifetimePrestigePoints);
    }

    /// <summary>
    /// Same formula applied to a caller-supplied point count, for example to preview the multiplier
    /// after a prestige.
    /// </summary>
    public CocInt CalculatePrestigeMultiplier (CocInt prestigePoints)
    {
        return 1 + (CalculatePrestigeMultiplierBase ( ) * prestigePoints);
    }

    /// <summary>
    /// Runs a recurrence from BaseC1: each level adds the current base to the accumulated total,
    /// then replaces the base with MultFactorC1. The base is replaced, not multiplied. Example:
    /// BaseC1 10, MultFactorC1 3, level 3 gives accumulated 10+3+3 = 16 and base 3. Level 0 gives
    /// accumulated 0 and base 10.
    /// </summary>
    public void CalculateUpgradeResourcesProductionBaseAtLevel (int upgradeIndex, int level, out CocInt accumulatedUpgrade, out CocInt baseUpgrade)
    {
        CocInt start = documentManager.GetUpgradeResources (upgradeIndex).BaseC1;
        accumulatedUpgrade = 0;
        baseUpgrade = start;
        for (int i = 0; i < level; i++)
        {
            accumulatedUpgrade = accumulatedUpgrade + baseUpgrade;
            baseUpgrade = documentManager.GetUpgradeResources (upgradeIndex).MultFactorC1;
        }
    }
    /// <summary>
    /// Advances the recurrence by one level. It needs the pair returned by
    /// CalculateUpgradeResourcesProductionBaseAtLevel, or by an earlier call to this method, for
    /// the same upgradeIndex.
    /// </summary>
    public void CalculateNextUpgradeResourcesBase (int upgradeIndex, ref CocInt accumulatedUpgrade, ref CocInt baseUpgrade)
    {
        accumulatedUpgrade = accumulatedUpgrade + baseUpgrade;
        baseUpgrade = documentManager.GetUpgradeResources (upgradeIndex).MultFactorC1;
    }
    
    /// <summary>
    /// Cost grows geometrically: StartingCostC1 × MultCostFactorC1^level. Example: start 100,
    /// factor 1.5, level 2 gives 225. The accumulator is a new CocInt built from the start value's
    /// string form.
    /// </summary>
    public void CalculateUpgradeResourcesCostBaseAtLevel (int upgradeIndex, int level, out CocInt accumulatedUpgradeCostC1)
    {
        CocInt start = documentManager.GetUpgradeResources (upgradeIndex).StartingCostC1;
        accumulatedUpgradeCostC1 = new CocInt (start.ToString ( ));
        for (int i = 0; i < level; i++)
        {
            accumulatedUpgradeCostC1 = accumulatedUpgradeCostC1 * documentManager.GetUpgradeResources (upgradeIndex).MultCostFactorC1;
        }
    }
    /// <summary>
    /// Multiplies by one more cost factor. Passing the cost at level L yields the cost at L+1.
    /// </summary>
    public void CalculateNextUpgradeResourcesCostBase (int upgradeIndex, ref CocInt accumulatedUpgradeCostC1)
    {
        accumulatedUpgradeCostC1 = accumulatedUpgradeCostC1 * documentManager.GetUpgradeResources (upgradeIndex).MultCostFactorC1;
    }

    /// <summary>
    /// Table-driven while the level is inside BuildingLevels, geometric afterwards. Example: with
    /// 10 table rows, level 12 costs EconomyBuildingStartingCostC1 × factor², and level 10 costs
    /// the starting cost itself.
    /// </summary>
    public void CalculateBuildingCostAtLevel (int level, out CocInt buildingCostC1)
    {
        if (level < GetBuildingLevelsCount ( ))
        {
            buildingCostC1 = GetBuildingLevels (level).ProdResource1;
        }
        else
        {
            // exceed counts the levels past the table end. Level == count gives 0 multiplications.
            int sum = GetBuildingLevelsCount ( );
            int exceed = level - sum;
            
            buildingCostC1 = GlobalParameters.EconomyBuildingStartingCostC1;
            for (int i = 0; i < exceed; i++)
            {
                buildingCostC1 = buildingCostC1 * GlobalParameters.EconomyBuildingMultCostFactorC1;
            }
        }
    }
    /// <summary>
    /// Advances from the UnitsBuilding's current level to the next. The three branches match
    /// CalculateBuildingCostAtLevel at level+1: a table row, the starting cost exactly at the table
    /// end, or one more factor. The last branch needs buildingCost1 to already hold the cost at the
    /// current level.
    /// </summary>
    public void CalculateNextBuildingCost (ref CocInt buildingCost1)
    {
        if (Singleton<UserManager>.Instance.UnitsBuilding.CurrentLevel + 1 < GetBuildingLevelsCount ( ))
        {
            buildingCost1 = GetBuildingLevels (Singleton <UserManager>.Instance.UnitsBuilding.CurrentLevel + 1).ProdResource1;
        }
        else if (Singleton<UserManager>.Instance.UnitsBuilding.CurrentLevel + 1 == GetBuildingLevelsCount ( ))
        {
            buildingCost1 = GlobalParameters.EconomyBuildingStartingCostC1;
        }
        else
        {
            buildingCost1 = buildingCost1 * GlobalParameters.EconomyBuildingMultCostFactorC1;
        }
    }

    /// <summary>
    /// EconomyShipStartingCostC1 × EconomyShipMultCostFactorC1^level. Level 0 or below returns the
    /// starting cost.
    /// </summary>
    public void CalculateShipCostAtLevel (int level, out CocInt shipCost)
    {
        shipCost = GlobalParameters.EconomyShipStartingCostC1;
        for (int i = 0; i < level; i++)
        {
            shipCost = shipCost * GlobalParameters.EconomyShipMultCostFactorC1;
        }
    }
    /// <summary>
    /// Passing the cost at level L yields the cost at L+1.
    /// </summary>
    public void CalculateNextShipCost (ref CocInt shipCost)
    {
        shipCost = shipCost * GlobalParameters.EconomyShipMultCostFactorC1;
    }

    /// <summary>
    /// Returns 1 for any level.
    /// </summary>
    public int CalculateStatUnitsStrengthAtLevel (int level)
    {
        if (level < documentManager.GetUnitsStatsCount ( ))
        {
            return (1);
        }
        else
        {
            return (1);
        }
    }
    
    /// <summary>
    /// Gives unit HP as an absolute CocInt plus a float normalised against the player's unit level.
    /// Allies always get 1. Inside the UnitsStats table the HP is the table row. Past it the HP is
    /// UnitsStatsMultHPFactor × ExpHPFactor^((level − count)/NumberEnemyLevelsForPlayerLevel). The
    /// enemy ratio uses whichever formula matches each side's level.
    /// </summary>
    public void CalculateStatUnitsHPAtLevel (int level, bool isAlly, out float normalizedLife, out CocInt life)
    {
        if (level < GetUnitsStatsCount ( ))
        {
            // Normalised values are relative to the player, so an ally unit is the reference value
            // 1.
            if (isAlly)
            {
                normalizedLife = 1.0f;
            }
            else if (Singleton <UserManager>.Instance.UnitLevel < GetUnitsStatsCount ( ))
            {
                // Both levels are in the table, so the value is the plain ratio of table HPs.
                // Example: enemy Hp 150 against player Hp 100 gives 1.5.
                normalizedLife = GetUnitsStats (level).Hp / GetUnitsStats (Singleton <UserManager>.Instance.UnitLevel).Hp;
            }
            else
            {
                float normalizedBattleRatio = 0;
                try
                {
                    // The player's level is past the table, so the player's HP comes from the
                    // exponential formula for the player's UnitLevel. If an OverflowException is
                    // thrown, the value becomes float.MaxValue.
                    normalizedBattleRatio = GlobalParameters.UnitsStatsMultHPFactor * Mathf.Pow (GlobalParameters.UnitsStatsExpHPFactor, ((float) (Singleton <UserManager>.Instance.UnitLevel - GetUnitsStatsCount ( )) / (float) GlobalParameters.NumberEnemyLevelsForPlayerLevel));
                }
                catch (OverflowException)
                {
                    normalizedBattleRatio = float.MaxValue;
                }
                // Mathf.Clamp also caps float.MaxValue and infinity at 3.4028236e+33f, keeping the
                // divisor finite.
                normalizedBattleRatio = Mathf.Clamp (normalizedBattleRatio, 0, 3.4028236e+33f);
                normalizedLife = GetUnitsStats (level).Hp / (normalizedBattleRatio);
            }

            life = (CocInt) 1 * GetUnitsStats (level).Hp;
        }
        else
        {
            if (isAlly)
            {
                normalizedLife = 1.0f;
            }
            else if (Singleton <UserManager>.Instance.UnitLevel < GetUnitsStatsCount ( ))
            {
                // The enemy is past the table but the player is inside it, so the enemy side uses
                // the formula for the enemy level and the player side uses the player's table row.
                float normalizedBattleRatio = 0;
                try
                {
                    normalizedBattleRatio = GlobalParameters.UnitsStatsMultHPFactor * Mathf.Pow (GlobalParameters.UnitsStatsExpHPFactor, ((float) (level - GetUnitsStatsCount ( )) / (float) GlobalParameters.NumberEnemyLevelsForPlayerLevel));
                }
                catch (OverflowException)
                {
                    normalizedBattleRatio = float.MaxValue;
                }
                normalizedBattleRatio = Mathf.Clamp (normalizedBattleRatio, 0, 3.4028236e+33f);
                normalizedLife = normalizedBattleRatio / GetUnitsStats (Singleton <UserManager>.Instance.UnitLevel).Hp;
            }
            else
            {
                // Both sides are past the table, and the shared UnitsStatsMultHPFactor cancels.
                // Only the exponent on the level gap is left. Example: factor 2,
                // NumberEnemyLevelsForPlayerLevel 3 and a gap of 6 give 2² = 4.
                float stepLevel = (float) (level - Singleton <UserManager>.Instance.UnitLevel) / (float) GlobalParameters.NumberEnemyLevelsForPlayerLevel;
                try
                {
                    normalizedLife = Mathf.Pow (GlobalParameters.UnitsStatsExpHPFactor, stepLevel);
                }
                catch (OverflowException)
                {
                    normalizedLife = float.MaxValue;
                }
                normalizedLife = Mathf.Clamp (normalizedLife, 
                                                    0, 
                                                    3.4028236e+33f);
            }

            // Applies the per-level factor ExpHPFactor^(1/N) once per level past the table, so the
            // net value is UnitsStatsMultHPFactor × ExpHPFactor^((level − count)/N). Example:
            // count 50, level 53, N 3, factor 2 gives three steps of about 1.26, i.e. MultHPFactor
            // × 2. The value is scaled by 1000 before the loop and by 0.001 after it.
            life = GlobalParameters.UnitsStatsMultHPFactor * (CocInt) 1000;
            float expFactorByLevel = Mathf.Pow (GlobalParameters.UnitsStatsExpHPFactor, 1.0f / GlobalParameters.NumberEnemyLevelsForPlayerLevel);
            for (int i = 0; i < level - GetUnitsStatsCount ( ); i++)
            {
                life = life * expFactorByLevel;
            }
            life = life * (0.001f);
        }
    }

    /// <summary>
    /// Mirrors CalculateStatUnitsHPAtLevel using Damage, UnitsStatsMultDamageFactor and
    /// UnitsStatsExpDamageFactor. Every normalised damage is then scaled by the damage-to-HP factor
    /// ratio.
    /// </summary>
    public void CalculateStatUnitsDamageAtLevel (int level, bool isAlly, out float normalizedDamage, out CocInt damage)
    {
        // Applied to every branch at the end, allies included. An ally's normalisedDamage is
        // therefore MultDamageFactor / MultHPFactor rather than 1.
        float normalizer = GlobalParameters.UnitsStatsMultDamageFactor / GlobalParameters.UnitsStatsMultHPFactor;
        if (level < GetUnitsStatsCount ( ))
        {
            if (isAlly)
            {
                normalizedDamage = 1.0f;
            }
            else if (Singleton <UserManager>.Instance.UnitLevel < GetUnitsStatsCount ( ))
            {
                normalizedDamage = GetUnitsStats (level).Damage / GetUnitsStats (Singleton <UserManager>.Instance.UnitLevel).Damage;
            }
            else
            {
                float normalizedBattleRatio = 0;
                try
                {
                    normalizedBattleRatio = GlobalParameters.UnitsStatsMultDamageFactor * Mathf.Pow (GlobalParameters.UnitsStatsExpDamageFactor, ((float) (Singleton <UserManager>.Instance.UnitLevel - GetUnitsStatsCount ( )) / (float) GlobalParameters.NumberEnemyLevelsForPlayerLevel));
                }
                catch (OverflowException)
                {
                    normalizedBattleRatio = float.MaxValue;
                }
                normalizedBattleRatio = Mathf.Clamp (normalizedBattleRatio, 0, 3.4028236e+33f);
                normalizedDamage = GetUnitsStats (level).Damage / (normalizedBattleRatio);
            }

            damage = (CocInt) 1 * GetUnitsStats (level).Damage;
        }
        else
        {
            if (isAlly)
            {
                normalizedDamage = 1.0f;
            }
            else if (Singleton <UserManager>.Instance.UnitLevel < GetUnitsStatsCount ( ))
            {
                float normalizedBattleRatio = 0;
                try
                {
                    normalizedBattleRatio = GlobalParameters.UnitsStatsMultDamageFactor * Mathf.Pow (GlobalParameters.UnitsStatsExpDamageFactor, ((float) (level - GetUnitsStatsCount ( )) / (float) GlobalParameters.NumberEnemyLevelsForPlayerLevel));
                }
                catch (OverflowException)
                {
                    normalizedBattleRatio = float.MaxValue;
                }
                normalizedBattleRatio = Mathf.Clamp (normalizedBattleRatio, 0, 3.4028236e+33f);
                normalizedDamage = normalizedBattleRatio / GetUnitsStats (Singleton <UserManager>.Instance.UnitLevel).Damage;
            }
            else
            {
                float stepLevel = (float) (level - Singleton <UserManager>.Instance.UnitLevel) / (float) GlobalParameters.NumberEnemyLevelsForPlayerLevel;
                try
                {
                    normalizedDamage = Mathf.Pow (GlobalParameters.UnitsStatsExpDamageFactor, stepLevel);
                }
                catch (OverflowException)
                {
                    normalizedDamage = float.MaxValue;
                }
                normalizedDamage = Mathf.Clamp (normalizedDamage, 
                                                    0, 
                                                    3.4028236e+33f);
            }

            // Same ×1000, per-level exponent and ×0.001 sequence as the HP version, using the
            // damage factors.
            damage = GlobalParameters.UnitsStatsMultDamageFactor * (CocInt) 1000;
            float expFactorByLevel = Mathf.Pow (GlobalParameters.UnitsStatsExpDamageFactor, 1.0f / GlobalParameters.NumberEnemyLevelsForPlayerLevel);
            for (int i = 0; i < level - GetUnitsStatsCount ( ); i++)
            {
                damage = damage * expFactorByLevel;
            }
            damage = damage * (0.001f);
        }

        normalizedDamage = normalizedDamage * normalizer;
    }
    
    /// <summary>
    /// Inside the EnemyArmy table, the row's EnemyLevel minus 1 is returned. Past the table, the
    /// stage number itself is returned as the level.
    /// </summary>
    public int CalculateEnemyArmyLevelAtStage (int stage)
    {
        if (stage < GetEnemyArmyCount ( ))
        {
            return GetEnemyArmy (stage).EnemyLevel - 1;
        }
        else
        {
            return (stage);
        }
    }

    /// <summary>
    /// Past the table the reward grows linearly, not geometrically. Example: with 20 rows, stage 25
    /// gives EnemyArmyStartingReward + 5 × EnemyArmyMultRewardFactor.
    /// </summary>
    public CocInt CalculateEnemyArmyRewardAtStage (int stage)
    {
        if (stage < GetEnemyArmyCount ( ))
        {
            return GetEnemyArmy (stage).Reward;
        }
        else
        {
            return (GlobalParameters.EnemyArmyStartingReward + ((stage - GetEnemyArmyCount ( )) * GlobalParameters.EnemyArmyMultRewardFactor));
        }
    }

    /// <summary>
    /// Sums the rewards of stages 0 to stage−1, so stage 0 stores 0. The cost grows with the stage
    /// because each stage is computed separately.
    /// </summary>
    public void CalculateRewardUpToStageCache (int stage)
    {
        CocInt result = 0;
        for (int st = 0; st < stage; st++)
        {
            result = result + CalculateEnemyArmyRewardAtStage (st);
        }
        _cacheRewardUpToStage = result;
    }

    /// <summary>
    /// Returns three shares for unit types A, B and C. Table stages use the row's ratios. Later
    /// stages split [0,1) at two random cut points, so the shares are non-negative and add up to 1.
    /// </summary>
    public float[] CalculateEnemyArmyRatioUnitsAtStage (int stage)
    {
        if (stage < GetEnemyArmyCount ( ))
        {
            float[] array = new float[3];
            array [0] = GetEnemyArmy (stage).Ratio_A;
            array [1] = GetEnemyArmy (stage).Ratio_B;
            array [2] = GetEnemyArmy (stage).Ratio_C;
            return array;
        }
        else
        {
            // Seeding from _seedRandomUnits makes the split repeatable until UpdateSeedRandomUnits
            // changes the seed, whatever stage is asked for.
            System.Random rnd = new System.Random (_seedRandomUnits);
            float aux_A = (float) rnd.NextDouble ( );
            float aux_B = (float) rnd.NextDouble ( );

            // Ordering the two draws makes them ascending cut points. Example: draws 0.7 and 0.3
            // give shares 0.3, 0.4, 0.3.
            if (aux_A < aux_B)
            {
                float[] array = new float[3];
                array [0] = aux_A;
                array [1] = aux_B - aux_A;
                array [2] = 1.0f - aux_B;
                return array;
            }
            else
            {
                float[] array = new float[3];
                array [0] = aux_B;
                array [1] = aux_A - aux_B;
                array [2] = 1.0f - aux_A;
                return array;
            }
        }
    }

    /// <summary>
    /// Past the table, every stage uses the fixed EnemyArmyAmountUnits.
    /// </summary>
    public int CalculateEnemyArmyAmountAtStage (int stage)
    {
        if (stage < GetEnemyArmyCount ( ))
        {
            return GetEnemyArmy (stage).EnemyAmount;
        }
        else
        {
            return (GlobalParameters.EnemyArmyAmountUnits);
        }
    }

    /// <summary>
    /// −1 marks a stage with no table entry. The option is read from the row as stored, without the
    /// −1 index shift applied in GetIAEnemyUseHero.
    /// </summary>
    public int CalculateEnemyArmyIAEnemyUseHeroOptionAtStage (int stage)
    {
        if (stage < GetEnemyArmyCount ( ))
        {
            return GetEnemyArmy (stage).IAEnemeyUseHeroOption;
        }
        else
        {
            return (-1);
        }
    }

    public int CalculateEnemyArmyIAEnemyUsePowerupOptionAtStage (int stage)
    {
        if (stage < GetEnemyArmyCount ( ))
        {
            return GetEnemyArmy (stage).IAEnemeyUsePowerupOption;
        }
        else
        {
            return (-1);
        }
    }

    /// <summary>
    /// Rows are looked up by their Stage field, not by position. An out-of-range stage, or a stage
    /// with no matching row, falls back to the last row, so at least one row must exist.
    /// </summary>
    public int[] GetEnemyHeroes (int stage)
    {
        // The range check compares the stage with the row count, so a stage at or above the count
        // goes straight to the last row without searching.
        if (stage < 0 || stage >= GetEnemyHeroesCount ( ))
        {
            return documentManager.GetEnemyHeroes (GetEnemyHeroesCount ( ) - 1).Heroes;
        }

        for (int i = 0; i < GetEnemyHeroesCount ( ); i++)
        {
            if (documentManager.GetEnemyHeroes (i).Stage == stage)
            {
                return documentManager.GetEnemyHeroes (i).Heroes;
            }
        }

        return documentManager.GetEnemyHeroes (GetEnemyHeroesCount ( ) - 1).Heroes;
    }

    /// <summary>
    /// Same lookup and fallbacks as GetEnemyHeroes, but returns the whole row so callers can also
    /// read Ranks and Level.
    /// </summary>
    public DocEnemyHeroes GetDocEnemyHeroes(int stage)
    {
        if (stage < 0 || stage >= GetEnemyHeroesCount())
        {
            return documentManager.GetEnemyHeroes(GetEnemyHeroesCount() - 1);
        }

        for (int i = 0; i < GetEnemyHeroesCount(); i++)
        {
            if (documentManager.GetEnemyHeroes(i).Stage == stage)
            {
                return documentManager.GetEnemyHeroes(i);
            }
        }

        return documentManager.GetEnemyHeroes(GetEnemyHeroesCount() - 1);
    }

    /// <summary>
    /// Same Stage-field lookup and last-row fallback as GetEnemyHeroes, over the enemy powerups
    /// table.
    /// </summary>
    public int[] GetEnemyPowerups(int stage)
    {
        if (stage < 0 || stage >= GetEnemyPowerupsCount())
        {
            return documentManager.GetEnemyPowerups(GetEnemyPowerupsCount() - 1).Powerups;
        }

        for (int i = 0; i < GetEnemyPowerupsCount(); i++)
        {
            if (documentManager.GetEnemyPowerups(i).Stage == stage)
            {
                return documentManager.GetEnemyPowerups(i).Powerups;
            }
        }

        return documentManager.GetEnemyPowerups(GetEnemyPowerupsCount() - 1).Powerups;
    }

    /// <summary>
    /// Row-returning form of GetEnemyPowerups, with the same fallbacks.
    /// </summary>
    public DocEnemyPowerups GetDocEnemyPowerups(int stage)
    {
        if (stage < 0 || stage >= GetEnemyPowerupsCount())
        {
            return documentManager.GetEnemyPowerups(GetEnemyPowerupsCount() - 1);
        }

        for (int i = 0; i < GetEnemyPowerupsCount(); i++)
        {
            if (documentManager.GetEnemyPowerups(i).Stage == stage)
            {
                return documentManager.GetEnemyPowerups(i);
            }
        }

        return documentManager.GetEnemyPowerups(GetEnemyPowerupsCount() - 1);
    }
    /// <summary>
    /// Picks the AI hero-use option for a stage. The table's option is treated as 1-based, so 3
    /// selects index 2. Stages past the table, and options of 0 or out of range, fall back to a
    /// random index.
    /// </summary>
    public DocIAEnemy GetIAEnemyUseHero(int stage)
    {
        // Seeding with the stage makes the random fallback the same on every call for that stage.
        System.Random rnd = new System.Random(stage);
        if (stage < 0 || stage >= GetEnemyArmyCount())
        {
            return GetIaEnemyUseHeroOptions(rnd.Next(0, GetIaEnemyUseHeroOptionsCount()));
        }

        int random = GetEnemyArmy(stage).IAEnemeyUseHeroOption - 1;
        if (random < 0 || random >= GetIaEnemyUseHeroOptionsCount())
        {
            return GetIaEnemyUseHeroOptions(rnd.Next(0, GetIaEnemyUseHeroOptionsCount()));
        }

        return GetIaEnemyUseHeroOptions(random);
    }

    /// <summary>
    /// Same selection and stage-seeded fallback as GetIAEnemyUseHero, over the powerup options.
    /// </summary>
    public DocIAEnemy GetIAEnemyUsePowerup(int stage)
    {
        System.Random rnd = new System.Random(stage);
        if (stage < 0 || stage >= GetEnemyArmyCount())
        {
            return GetIaEnemyUsePowerupOptions(rnd.Next(0, GetIaEnemyUsePowerupOptionsCount()));
        }

        int random = GetEnemyArmy(stage).IAEnemeyUsePowerupOption - 1;
        if (random < 0 || random >= GetIaEnemyUsePowerupOptionsCount())
        {
            return GetIaEnemyUsePowerupOptions(rnd.Next(0, GetIaEnemyUsePowerupOptionsCount()));
        }

        return GetIaEnemyUsePowerupOptions(random);
    }
    
    /// <summary>
    /// Estimates each side's power. Each unit counts as one, raised towards 1 + DefenseModifier by
    /// the share of opposing units of the type it is matched against, and the sum is scaled by the
    /// side's BigHp. Hero health is then added. Both unit arrays must have at least three entries.
    /// </summary>
    public void CalculatePowerInBattle (DocUnitStats playerStats, DocUnitStats enemyStats, int[] playerUnits, int[] enemyUnits, HeroDeckPlayer[] playerHeroes, DocEnemyHeroes enemyHeroes, ref CocInt playerPower, ref CocInt enemyPower)
    {
        int playerUnitsAmount = playerUnits [0] + playerUnits [1] + playerUnits [2];
        int enemyUnitsAmount = enemyUnits [0] + enemyUnits [1] + enemyUnits [2];

        float power = 0;
        // With no enemy units the weights cannot be computed, because the fraction would divide by
        // zero, so each player unit simply counts as one BigHp.
        if (enemyUnitsAmount > 0)
        {
            // Pairings are type 0 against enemy type 2, type 1 against enemy type 0, and type 2
            // against enemy type 1. Example: DefenseModifier 0.5, enemy [0,0,10], player [4,0,0]
            // gives 4 × Lerp(1,1.5,1) = 6, so playerPower is 6 × BigHp.
            power += (playerUnits [0] * Mathf.Lerp (1, (1 + GlobalParameters.DefenseModifier), enemyUnits [2] * 1.0f / enemyUnitsAmount));
            power += (playerUnits [1] * Mathf.Lerp (1, (1 + GlobalParameters.DefenseModifier), enemyUnits [0] * 1.0f / enemyUnitsAmount));
            power += (playerUnits [2] * Mathf.Lerp (1, (1 + GlobalParameters.DefenseModifier), enemyUnits [1] * 1.0f / enemyUnitsAmount));
            playerPower = playerStats.BigHp;
            playerPower = playerPower * power;
        }
        else
        {
            playerPower = playerUnitsAmount * playerStats.BigHp;
        }

        power = 0;
        if (playerUnitsAmount > 0)
        {
            power += (enemyUnits [0] * Mathf.Lerp (1, (1 + GlobalParameters.DefenseModifier), playerUnits [2] * 1.0f / playerUnitsAmount));
            power += (enemyUnits [1] * Mathf.Lerp (1, (1 + GlobalParameters.DefenseModifier), playerUnits [0] * 1.0f / playerUnitsAmount));
            power += (enemyUnits [2] * Mathf.Lerp (1, (1 + GlobalParameters.DefenseModifier), playerUnits [1] * 1.0f / playerUnitsAmount));
            enemyPower = enemyStats.BigHp;
            enemyPower = enemyPower * power;
        }
        else
        {
            enemyPower = enemyUnitsAmount * enemyStats.BigHp;
        }

        // Only deck slots that exist, hold a hero (HeroId not −1) and are alive add their tier
        // health at the hero's rank and level, scaled by the player's BigHp.
        for (int i = 0; i < playerHeroes.Length; i++)
        {
            if (playerHeroes [i] != null && playerHeroes [i].HeroId != -1 && playerHeroes [i].IsAlive)
            {
                playerPower = playerPower + (CalculateTierHeroHealthAtLevel (Singleton<UserManager>.Instance.GetAllyHeroDataById (playerHeroes [i].HeroId).Rank, GetHeroes (playerHeroes [i].HeroType).Tier, Singleton<UserManager>.Instance.GetAllyHeroDataById (playerHeroes [i].HeroId).Level) * playerStats.BigHp);
            } 
        }

        // Enemy heroes count only when Ranks is set and there are 1 to 3 heroes. Every enemy hero
        // uses the first rank, tier 0 and the row's Level.
        if (enemyHeroes.Ranks != null && enemyHeroes.Heroes.Length > 0 && enemyHeroes.Heroes.Length < 4)
        {
            // The Mathf.Clamp arguments are (value length, min 0, max 3), which returns the hero
            // count when it is 3 or less.
            enemyPower = enemyPower + (Mathf.Clamp (enemyHeroes.Heroes.Length, 0, 3) * CalculateTierHeroHealthAtLevel (enemyHeroes.Ranks [0], 0, enemyHeroes.Level) * enemyStats.BigHp);
        }
    }

    /// <summary>
    /// Linear in level: starting value plus level × per-level factor, both taken from the rank's
    /// row at the hero's tier index. The three methods below use the same form with their own
    /// columns.
    /// </summary>
    public float CalculateTierHeroHealthAtLevel (int heroRank, int heroTier, int heroLevel)
    {
        return GetParametersTiersHeroesRanks (heroRank).HealthStarting [heroTier] + heroLevel * GetParametersTiersHeroesRanks (heroRank).HealthFactor [heroTier];
    }

    public float CalculateTierHeroDamageAtLevel (int heroRank, int heroTier, int heroLevel)
    {
        return GetParametersTiersHeroesRanks (heroRank).DamageStarting [heroTier] + heroLevel * GetParametersTiersHeroesRanks (heroRank).DamageFactor [heroTier];
    }

    public float CalculateTierHeroTimeReviveAtLevel (int heroRank, int heroTier, int heroLevel)
    {
        return GetParametersTiersHeroesRanks (heroRank).TimeReviveStarting [heroTier] + heroLevel * GetParametersTiersHeroesRanks (heroRank).TimeReviveFactor [heroTier];
    }

    public float CalculateTierHeroTimeAddLifeAtLevel (int heroRank, int heroTier, int heroLevel)
    {
        return GetParametersTiersHeroesRanks (heroRank).TimeAddLifeStarting [heroTier] + heroLevel * GetParametersTiersHeroesRanks (heroRank).TimeAddLifeFactor [heroTier];
    }

    /// <summary>
    /// Adds up merge bonuses. The base card modifier always applies. The class and exact-type
    /// matches add their global factor scaled by 1 + their modifier, and equal levels add the level
    /// modifier. A failed match adds 0.
    /// </summary>
    public float CalculateBonusByMerge (HeroData baseHero, HeroData mergedHero)
    {
        float final_factor = Singleton <BehaviourModifiersManager>.Instance.XpMatchCardModifierValue; // base bonus card
        final_factor += Singleton<HeroesManager>.Instance.SameArquetype (baseHero, mergedHero) ? documentManager.GlobalParameters.HeroMergeXPMatchClassFactor * (1.0f + Singleton <BehaviourModifiersManager>.Instance.XpMatchClassModifierValue) : 0; // additional, malus / bonus
        final_factor += baseHero.Type == mergedHero.Type ? documentManager.GlobalParameters.HeroMergeXPMatchHeroFactor * (1.0f + Singleton <BehaviourModifiersManager>.Instance.XpMatchHeroModifierValue) : 0;  // additional, malus / bonus
        final_factor += baseHero.Level == mergedHero.Level ? Singleton <BehaviourModifiersManager>.Instance.XpMatchLevelModifierValue : 0; // additional, malus / bonus

        return final_factor;
    }

    /// <summary>
    /// The merged hero's experience at its current level and rank, multiplied by 1 + the merge
    /// bonus. Example: a bonus of 0.5 yields 1.5 times that experience.
    /// </summary>
    public CocInt CalculateExperiencePointsByMerge (HeroData baseHero, HeroData mergedHero)
    {
        return CalculateExperiencePointsCurrentLevelAndRank (mergedHero.Level, mergedHero.Rank) * (1.0f + CalculateBonusByMerge (baseHero, mergedHero));
    }

    /// <summary>
    /// Total experience up to and including the given level. Each lower rank contributes all its
    /// levels, and level k of a rank costs P + S×k, where P is the rank's parameter and S its step.
    /// The sum over L levels is P×L + S×L(L−1)/2. Out-of-range level or rank returns 0.
    /// </summary>
    public CocInt CalculateCumulatedExperiencePointsForLevelAndRank (int level, int rank)
    {
        if (level < 0
            || rank < 0
            || rank >= documentManager.GlobalParameters.HeroExperiencePointsParameterForAllRanks.Length)
        { return 0; }

        CocInt cumulatedXP = 0;
        for (int i = 0; i < rank; i++)
        {
            cumulatedXP += (long)(documentManager.GlobalParameters.HeroExperiencePointsParameterForAllRanks [i] * GlobalConstants.NumLevelsInRarity [i]
                            + documentManager.GlobalParameters.HeroExperiencePointsStepForAllRanks [i] * ((GlobalConstants.NumLevelsInRarity [i] - 1) * (GlobalConstants.NumLevelsInRarity [i]))/2);
        }
        // Levels 0 to level of the current rank. Example: P 10, S 2, level 2 gives 10×3 + 2×3 =
        // 36, which is 10+12+14. The cast to long drops any fraction.
        cumulatedXP += (long)(documentManager.GlobalParameters.HeroExperiencePointsParameterForAllRanks [rank] * (level + 1)
                        + documentManager.GlobalParameters.HeroExperiencePointsStepForAllRanks [rank] * ((level + 1) * (level))/2);

        return cumulatedXP;
    }

    public CocInt CalculateExperiencePointsThresholdForLevelAndRank (HeroData baseHero)
    {
        return CalculateExperiencePointsThresholdForLevelAndRank (baseHero.Level, baseHero.Rank);
    }

    public CocInt CalculateExperiencePointsThresholdForLevelAndRank (int level, int rank)
    {
        // The rank is bounds-checked before NumLevelsInRarity[rank] is read. The || evaluates left
        // to right and stops at the first true test.
        if (level < 0
            || rank < 0
            || rank >= documentManager.GlobalParameters.HeroExperiencePointsParameterForAllRanks.Length
            || level > GlobalConstants.NumLevelsInRarity [rank])
        { return 0; }
        

        // P + S × (level+1)(level+2)/2. Example: P 10, S 2, level 2 gives 10 + 2×6 = 22. The
        // product of two consecutive integers is even, so the /2 is exact.
        CocInt exp = documentManager.GlobalParameters.HeroExperiencePointsParameterForAllRanks[rank] + (documentManager.GlobalParameters.HeroExperiencePointsStepForAllRanks [rank] * ((level + 1) * (level + 2))/2);
        
        return exp; 
    }

    /// <summary>
    /// (P + S × level(level+1)/2) × the rank's experience factor. Example: P 10, S 2, level 2,
    /// factor 1.5 gives (10+6) × 1.5 = 24.
    /// </summary>
    public CocInt CalculateExperiencePointsCurrentLevelAndRank (int level, int rank)
    {
        if (level < 0
            || rank < 0
            || rank >= documentManager.GlobalParameters.HeroExperiencePointsParameterForAllRanks.Length
            || level > GlobalConstants.NumLevelsInRarity [rank])
        { return 0; }

        CocInt exp = documentManager.GlobalParameters.HeroExperiencePointsParameterForAllRanks [rank] + (documentManager.GlobalParameters.HeroExperiencePointsStepForAllRanks [rank] * (level * (level + 1))/2);
        exp *= documentManager.GlobalParameters.HeroExperiencePointsFactorForAllRanks [rank];

        return exp;
    }
    
    public CocInt CalculateC2ByMergeHeroes (HeroData baseHero, CocInt experiencePoints)
    {
        return CalculateC2ByMergeHeroes (baseHero.Level, baseHero.Rank, experiencePoints);
    }

    /// <summary>
    /// Scales the experience by HeroC2MergeCostFactor and the rank's entry in
    /// HeroC2MergeFactorForAllRanks, read from EconomyManager.GlobalParameters. The rank must be a
    /// valid index into that array.
    /// </summary>
    public CocInt CalculateC2ByMergeHeroes (int level, int rank, CocInt experiencePoints)
    {
        CocInt c2 = experiencePoints;
        c2 *= EconomyManager.GlobalParameters.HeroC2MergeCostFactor * EconomyManager.GlobalParameters.HeroC2MergeFactorForAllRanks [rank];
        return c2;
    }

    public CocInt CalculateC2UpgradeRankHero (HeroData baseHero)
    {
        return CalculateC2UpgradeRankHero (baseHero.Level, baseHero.Rank);
    }

    public CocInt CalculateC2UpgradeSkillHero (HeroData baseHero)
    {
        return CalculateC2UpgradeSkillHero (baseHero.Level, baseHero.Rank);
           
    }

    /// <summary>
    /// The experience threshold for the level and rank, scaled by the rank-upgrade cost factor and
    /// the rank's merge factor.
    /// </summary>
    public CocInt CalculateC2UpgradeRankHero (int level, int rank)
    {
        CocInt exp = CalculateExperiencePointsThresholdForLevelAndRank (level, rank);
        exp *= EconomyManager.GlobalParameters.HeroC2UpgradeRankCostFactor * EconomyManager.GlobalParameters.HeroC2MergeFactorForAllRanks [rank];
        return exp;
    }

    /// <summary>
    /// The rank-upgrade cost divided by HeroC2UpgradeSkillCostFactor.
    /// </summary>
    public CocInt CalculateC2UpgradeSkillHero (int level, int rank)
    {
        return CalculateC2UpgradeRankHero (level, rank) * (1f / EconomyManager.GlobalParameters.HeroC2UpgradeSkillCostFactor);
    }

    /// <summary>
    /// Price × PriceFactors[0]^shotNumber. Only the first price factor is used. Example: price 100,
    /// factor 2, shot 3 gives 800.
    /// </summary>
    public void CalculateGachaPriceAtShot (int gachaIndex, int shotNumber, out CocInt gachaPrice)
    {
        gachaPrice = Singleton<EconomyManager>.Instance.GetGacha (gachaIndex).Price;
        for (int i = 0; i < shotNumber; i++)
        {
            gachaPrice = gachaPrice * Singleton<EconomyManager>.Instance.GetGacha (gachaIndex).PriceFactors [0];
        }
    }

    /// <summary>
    /// Multiplies by PriceFactors[0] numberShots times. The first multiplication sits outside the
    /// loop, so numberShots of 0 or 1 still applies one factor.
    /// </summary>
    public void CalculateNextGachaPrice (int gachaIndex, int numberShots, ref CocInt gachaPrice)
    {
        gachaPrice = gachaPrice * Singleton<EconomyManager>.Instance.GetGacha (gachaIndex).PriceFactors [0];
        for (int i = 1; i < numberShots; i++)
        {
            gachaPrice = gachaPrice * Singleton<EconomyManager>.Instance.GetGacha (gachaIndex).PriceFactors [0];
        }
    }

    /// <summary>
    /// Sums a multi-shot purchase starting from the current price from EconomyManager, with each
    /// further shot costing one more factor. Example: price 100, factor 2, Multiple 3 gives
    /// 100+200+400 = 700. Multiple of 1 or less returns the single price.
    /// </summary>
    public CocInt CalculateGachaPriceMultiple (int gachaIndex)
    {
        CocInt gachaPrice = Singleton<EconomyManager>.Instance.GetGachaPrice (gachaIndex);
        CocInt gachaMultiple = gachaPrice;
        DocGacha gacha = Singleton<EconomyManager>.Instance.GetGacha (gachaIndex);
        int multiple = Singleton<EconomyManager>.Instance.GetGacha (gachaIndex).Multiple;
        for (int i = 1; i < multiple; i++)
        {
            gachaPrice *= gacha.PriceFactors [0];
            gachaMultiple += gachaPrice;
        }
        return gachaMultiple;
    }

    

    /// <summary>
    /// Walks stages forward from the current one until the cost level, which is the stage divided
    /// by NumberEnemyLevelsForPlayerLevel rounded down, reaches Ship.CurrentLevel −
    /// FastForwardTargetFactorEnemyLevelDistance. Each stage visited, the current one included,
    /// adds the current building cost to c1Cost and its reward to c2Reward. The stage after the
    /// last one counted becomes targetStage.
    /// </summary>
    public void CalculateFastForwardQuantities (ref CocInt c1Cost, ref CocInt c2Reward, ref int targetStage)
    {
        CocInt maxCost;
        int auxStep = 1;
        int currentCostLevel = Mathf.FloorToInt(Singleton<UserManager>.Instance.Stage / EconomyManager.GlobalParameters.NumberEnemyLevelsForPlayerLevel);
        // The building cost for one level above the current cost level, calculated by
        // EconomyManager.
        Singleton<EconomyManager>.Instance.CalculateBuildingCostAtLevel (currentCostLevel + 1, out maxCost);

        c1Cost = maxCost;
        c2Reward = Singleton<EconomyManager>.Instance.CalculateEnemyArmyRewardAtStage (Singleton<UserManager>.Instance.Stage);
        while (currentCostLevel < Singleton <UserManager>.Instance.Ship.CurrentLevel - EconomyManager.GlobalParameters.FastForwardTargetFactorEnemyLevelDistance)
        {
            // Example: N 3, stage 6, ship level 5, distance 1. The cost level starts at 2 and the
            // loop runs while it is below 4. It moves to 3 at stage 9 and to 4 at stage 12, where
            // the loop stops after counting it. So stages 6 to 12 are paid and targetStage is 13.
            int newCostLevel = Mathf.FloorToInt((Singleton<UserManager>.Instance.Stage + auxStep) / EconomyManager.GlobalParameters.NumberEnemyLevelsForPlayerLevel);
            if (newCostLevel > currentCostLevel)
            {
                currentCostLevel = newCostLevel;
                // The building cost moves forward only when the walk crosses into a new cost
                // level. Stages within one level repeat the same maxCost.
                Singleton<EconomyManager>.Instance.CalculateNextBuildingCost (currentCostLevel + 1, ref maxCost);
            }
            c1Cost = c1Cost + maxCost;
            
            c2Reward = c2Reward + Singleton<EconomyManager>.Instance.CalculateEnemyArmyRewardAtStage (Singleton<UserManager>.Instance.Stage + auxStep);
            
            auxStep++;
        }

        // The per-stage total is multiplied by the player's army unit count.
        c1Cost = c1Cost * (float) EconomyManager.GlobalParameters.PlayerArmyAmountUnits;
        // If the loop never runs, only the current stage is counted and the target is stage + 1.
        targetStage = Singleton<UserManager>.Instance.Stage + auxStep;
    }

    /// <summary>
    /// Ship level minus the current cost level, which is the stage divided by
    /// NumberEnemyLevelsForPlayerLevel rounded down.
    /// </summary>
    public int CalculateDifferenceLevelsForFastForward ( )
    {   
        return Singleton <UserManager>.Instance.Ship.CurrentLevel - Mathf.FloorToInt(Singleton <UserManager>.Instance.Stage / EconomyManager.GlobalParameters.NumberEnemyLevelsForPlayerLevel);
    }

    private void OnPlayerLevelChangeHandler (int newLevel)
    {
        
    }

    /// <summary>
    /// Sums the hero potentials plus unitsMaxAmount × (unitsLv+1) × unitsWeight. A null list counts
    /// as no heroes. Example: heroes 7.8 and 3.2 with 20 units at level 4 and weight 1 give 7 + 3 +
    /// 100 = 110.
    /// </summary>
    private float CalculateArmyPotential (List<float> heroPotential, float unitsWeight, int unitsMaxAmount, int unitsLv)
    {
        float potential = 0;
        if (heroPotential != null)
        {
            for (int i = 0; i < heroPotential.Count; i++)
            {
                // Each hero potential is truncated to an int before it is added, so fractions are
                // dropped per hero.
                potential += (int)heroPotential [i];
            }
        }
        potential += ((unitsMaxAmount) * (unitsLv + 1) * unitsWeight);
        return potential;
    }

    /// <summary>
    /// Rank and level are offset by one so that rank 0 or level 0 still counts. Example: weight 2,
    /// rank 0, level 4 gives 10.
    /// </summary>
    private float CalculateHeroPotential (float heroWeight, int heroRank, int heroLv)
    {
        return heroWeight * (heroRank+1) * (heroLv+1);
    }

}
