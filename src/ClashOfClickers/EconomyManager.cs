/*
 * Computes the game's currency economy, covering passive and tap production, upgrade, perk, ship,
 * building, gacha and fast-forward costs, enemy armies per stage and perk bonus totals. It also
 * forwards data-table lookups to a FormulaManager that it creates in Init. The required order is
 * Init, then LoadData, then InitPostDocumentLoad and InitCaches, which fill the cached arrays and
 * values most getters read. Purchases change user data held by UserManager, charge Resource1
 * through GameBuilderManager, advance the cached ratios in place, re-sum total production and
 * raise events. Update polls the starter-pack time window every frame and raises an event when it
 * opens or closes.
 */
namespace ClashOfClickers.Managers {
	using ClashOfClickers.Documents;
	using static ClashOfClickers.Documents.User;
	using ClashOfClickers.Managers;
	using ClashOfClickers.UI;
	using AlleTro;
	using TaldeNor.Audio;
	using TaldeNor.DesignPatterns;
	using PluginsTemplate.Managers;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Singleton reached through Instance; its cached arrays are shared by every caller and stay
	/// valid only until the user's upgrade or ship state changes without a matching recache.
	/// </summary>
	public class EconomyManager : Singleton<EconomyManager> {

		/// <summary>
		/// Static, but reads through Instance and formulaManager, so it works only after Init has
		/// assigned formulaManager.
		/// </summary>
		public static DocGlobalParameters GlobalParameters { get {return Instance.formulaManager.GlobalParameters; } }
		/// <summary>
		/// In the first-battle tutorial mode the combo table comes from TutorialData instead of the
		/// loaded document.
		/// </summary>
		public DocComboFight ComboFight { get {
				if (GameBattleManager.Instance.IsModeFirstBattleFtue()){
					return TutorialData.Instance.FirstBattleComboFight;
				}else{
					return formulaManager.ComboFight;
				}} }
		public DocComboTotem ComboTotem {
			get {return formulaManager.ComboTotem; }
		}

		/// <summary>
		/// The four currency events are raised by the matching CheckIf...EconomyChanged methods
		/// with EventArgs.Empty; the economy does not detect changes itself.
		/// </summary>
		public event OnC1EconomyChangeEventHandler OnC1EconomyChange;
		public event OnC2EconomyChangeEventHandler OnC2EconomyChange;
		public event OnHCEconomyChangeEventHandler OnHCEconomyChange;
		public event OnPPEconomyChangeEventHandler OnPPEconomyChange;
		public event OnUpgradeResetEventHandler OnUpgradeReset;
		public event OnUpgradeLevelUpEventHandler OnUpgradeLevelUp;
		public event OnUpgradeEvolveEventHandler OnUpgradeEvolve;
		public event OnUpgradeDiscoveryEventHandler OnUpgradeDiscovery;
		public event OnShipCanEvolveEventHandler OnShipCanEvolve;
		public event OnShipCanUpgradeEventHandler OnShipCanLevelUp;
		public event OnShipTryUpgradeEventHandler OnShipTryLevelUp;
		public event OnShipResetEventHandler OnShipReset;
		public event OnShipEvolveEventHandler OnShipTryEvolve;

		/// <summary>
		/// Each read goes through GetEnemyArmyAtLevel for the user's current stage, which reuses
		/// _enemyArmyCache only when its Stage matches.
		/// </summary>
		public int EnemyAAmount { get { return GetEnemyWarriorAmount(Fighter.FighterArquetype.A, UserManager.Instance.Stage); } }
		public int EnemyBAmount { get { return GetEnemyWarriorAmount(Fighter.FighterArquetype.B, UserManager.Instance.Stage); } }
		public int EnemyCAmount { get { return GetEnemyWarriorAmount(Fighter.FighterArquetype.C, UserManager.Instance.Stage); } }

		public int EnemyLevel { get { return GetEnemyUnitLevel(UserManager.Instance.Stage); } }

		public int DocOfferingsCount { get { return formulaManager.GetOfferingsCount(); } }

		public IList<DocOffering> Offerings { get { return(formulaManager.Offerings); } }

		public DocBuilderCrowReward BuilderCrowReward {
			get { return formulaManager.BuilderCrowReward; }
		}

		public DocBattleRewardCriticalHit BattleRewardCriticalHit {
			get { return formulaManager.BattleRewardCriticalHit; }
		}

		/// <summary>
		/// Subscriptions attach straight to formulaManager, so a handler added before Init
		/// dereferences null, and a later Init creates a new FormulaManager without the earlier
		/// handlers.
		/// </summary>
		public event DocumentManager.LoadDataFinishEventHandler OnLoadDataFinish {
			add {formulaManager.OnLoadDataFinish += value; }
			remove {formulaManager.OnLoadDataFinish -= value; }
		}

		public event DocumentManager.NewDataDownloadedEventHandler OnNewDataDownloaded {
			add {formulaManager.OnNewDataDownloaded+=value;}
			remove {formulaManager.OnNewDataDownloaded-=value;}
		}

		public string CurrentDataVersion { get { return(formulaManager.CurrentDataVersion); } }

		public bool ErrorReadingResources {
			get { return formulaManager.ErrorReadingResources; }
		}
	
		/// <summary>
		/// Written only by CheckStarterPack, so it changes only while Update's conditions let that
		/// check run.
		/// </summary>
		public bool IsStarterPackActive {
			get {
				return this._isStarterPackActive;
			}
		}
	
		public event OnStarterPackEventChangeHandler OnStarterPackEventChange;
		public event OnInventoryItemChangedEventChangeHandler OnInventoryItemChanged;

		/// <summary>
		/// Values index _perksTotalBonusList and Max is its length. The two per-upgrade and two
		/// per-hero types are routed to their own arrays by GetPerkModifierValue and
		/// AddPerkBonusToTotal, so their slots in the total list are never written.
		/// </summary>
		public enum PerkTypes {
			PerkTotalOrbsModifier,
			PerkSwipeMultiplierModifier,
			PerkTotemRewardModifier,
			PerkTotemCriticProbModifier,
			PerkUnitsCostModifier,
			PerkUpgradesCostModifier,
			PerkIndividualUpgradeProductionModifier,
			PerkXpFromBattleSurvivorsModifier,
			PerkTotemCriticHardCurrencyProbModifier,
			PerkTotemCriticPowerupProbModifier,
			PerkTotemCriticApplesProbModifier,
			PerkTotemCriticLifePotionProbModifier,
			PerkTotemCriticHardCurrencyModifier,
			PerkTotemCriticPowerupModifier,
			PerkTotemCriticCurrency2Modifier,
			PerkPrestigeModifier,
			PerkIndividualUpgradePriceModifier,
			PerkShipUpgradesPriceModifier,
			PerkUpgradePerksCostModifier,
			PerkHeroLifeRecoverTimeModifier,
			PerkHeroReviveTimeModifier,
			
			Max
		}

		/// <summary>
		/// Sum of GetUpgradeGenerationCurrentLevel over all upgrades, with bonuses and prestige
		/// included; rebuilt only by UpdateGlobalResourcesProductionRatio.
		/// </summary>
		private CocInt _totalResourcesProductionRatio; //Ratio
		/// <summary>
		/// Per-upgrade production at the current level. Adding the matching entry of the base-ratio
		/// array gives the next level's value, and both are advanced in place on each level-up.
		/// </summary>
		private CocInt[] _resourcesUpgradesProductionAccumulatedRatios;
		private CocInt[] _resourcesUpgradesProductionBaseRatios;
		/// <summary>
		/// Per-upgrade price of the next level before modifiers, indexed like the user's upgrade
		/// list.
		/// </summary>
		private CocInt[] _resourcesUpgradesCost1AccumulatedRatios; //Coste
		private CocInt _shipCost; //Coste
		private CocInt _buildingCost; //Coste
		/// <summary>
		/// These three fast-forward fields are zeroed by CacheFastForward and filled only by
		/// CalculateFastForwardQuantities.
		/// </summary>
		private CocInt _fastForwardC1Cost;
		private CocInt _fastForwardC2Reward;
		private int _fastForwardTargetStage;
		/// <summary>
		/// Additive perk sums indexed by PerkTypes; the arrays below hold the per-upgrade and
		/// per-hero perk sums.
		/// </summary>
		private float[] _perksTotalBonusList;
		private float[] _perkIndividualUpgradeProductionModifierList;
		private float[] _perkIndividualUpgradePriceModifierList;
		private float[] _perkHeroLifeRecoverTimeModifierList;
		private float[] _perkHeroReviveTimeModifierList;
		/// <summary>
		/// Price of the next shot for each gacha index, set from the user's shot count and advanced
		/// by UpdateGachaPrice.
		/// </summary>
		private CocInt[] _gachaPrices;
		/// <summary>
		/// Army stored by CacheEnemyArmy; GetEnemyArmyAtLevel returns it only on a matching stage
		/// and never replaces it.
		/// </summary>
		private DocEnemyArmy _enemyArmyCache;
	
		private FormulaManager formulaManager;
		private bool _isStarterPackActive;

		/// <summary>
		/// Unity frame callback. The starter-pack window is checked only after the tutorial is done
		/// or in free time, with the builder shop screen present, the feature enabled, the pack not
		/// owned and the builder in Playing state.
		/// </summary>
		void Update() {
			if (UserManager.Instance.CurrentTutorial == Documents.User.TutorialState.DONE || UserManager.Instance.CurrentTutorial == Documents.User.TutorialState.FREE_TIME) {
				if (BuilderShopMainScreenController.ScreenController != null && GlobalParameters.StarterPackEnabled && !UserManager.Instance.HasStarterPack && GameBuilderManager.Instance.State == GameBuilderManager.GameBuilderState.Playing)
				{
					CheckStarterPack();
				}
			}
		}

		/// <summary>
		/// Must run before any member that touches formulaManager; each call replaces it with a
		/// fresh instance.
		/// </summary>
		public void Init(GoogleSpreadsheet gss) {
			this.formulaManager = new FormulaManager();
			this.formulaManager.Init(gss);
		}

		public void LoadData() {
			this.formulaManager.LoadData();
		}

		/// <summary>
		/// Needs loaded data; it precomputes rewards up to the prestige starting stage read from
		/// the global parameters.
		/// </summary>
		public void InitPostDocumentLoad() {
			this.formulaManager.CalculateRewardUpToStageCache(GlobalParameters.PrestigeStartingStage);
		}

		/// <summary>
		/// Order matters. Perk totals come first because per-upgrade production reads the
		/// individual production perks and the total-orbs perk. The production ratios must be
		/// cached before UpdateGlobalResourcesProductionRatio sums them. The remaining caches do
		/// not depend on each other.
		/// </summary>
		public void InitCaches() {
			RecalculatePerksTotalBonus();
			CacheShipCostRatio();
			CacheBuildingCostRatio();
			CacheAllUpgradeResourcesProductionRatio();
			CacheAllUpgradeResourcesCostRatio();
			CacheGachaPrices();
			CacheFastForward();
			CacheEnemyArmy();
			UpdateGlobalResourcesProductionRatio();
		}

		/// <summary>
		/// Returns the passive C1 production: the total production ratio scaled by the combo and the passive production modifiers.
		/// </summary>
		/// <returns>Production as CocInt.</returns>
		public CocInt GetPassiveResourceGeneration(float combo = 0){
			// The combo multiplies everything, so the default combo of 0 yields zero. Example:
			// ratio 100, combo 2, combo bonus 0.5 and passive bonus 1.2 give 100 × 3 × 1.2 = 360,
			// before any rounding CocInt applies.
			float comboModifierBonus = BehaviourModifiersManager.Instance.ComboProductionModifierValue;
			float passiveModifiersBonus = BehaviourModifiersManager.Instance.PassiveProductionModifierValue;
			CocInt productionThroughCombo = _totalResourcesProductionRatio * (combo * (1 + comboModifierBonus));
			return productionThroughCombo * passiveModifiersBonus;
		}


		/// <summary>
		/// Returns the C1 production of a tap: the total production ratio scaled by the tap multiplier, the modifiers and the combo. Never less than 1.
		/// </summary>
		/// <returns>Production as CocInt.</returns>
		public CocInt GetActiveResourceGeneration(float combo = 0){
			// With no production yet, a flat PassiveResourceProduction is returned, skipping every
			// multiplier and the minimum check below.
			if (_totalResourcesProductionRatio == new CocInt(0)){
				return new CocInt(GlobalParameters.PassiveResourceProduction);
			}
			// The modifier is (1 + temporal swipe bonus + active modifier) × tap multiplier. The
			// swipe perk is added after that product, so it is not scaled by the tap multiplier.
			// Example: 0.2, 0.3 and tap 2 give 3.0; perk 0.5 makes 3.5; ratio 10 gives 35; combo 2
			// with no combo bonus gives 70.
			float modifier = 1 + OfferingManager.Instance.TemporalBonusSwipeProduction;
			modifier += BehaviourModifiersManager.Instance.ActiveProductionModifierValue;
			modifier *= GlobalParameters.TapMultiplierResourceProduction;
			float perkModifierBonus = GetPerkModifierValue (PerkTypes.PerkSwipeMultiplierModifier);
			float comboModifierBonus = BehaviourModifiersManager.Instance.ComboProductionModifierValue;
			float heroesModifiersBonus = 0.0f;
			CocInt initialGainResult = _totalResourcesProductionRatio * (modifier + perkModifierBonus);
			CocInt productionThroughCombo = initialGainResult * (combo * (1 + comboModifierBonus));
			CocInt gainResult = productionThroughCombo * (1 + heroesModifiersBonus);
			// Any result below 1, including every tap with the default combo of 0, is raised to 1.
			if (gainResult.CompareTo(new CocInt(1)) == -1) {
				return new CocInt(1);
			}
			return gainResult;
		}

		/// <summary>
		/// Result = PassiveResourceProduction × accumulated ratio × bonus × prestige multiplier,
		/// with bonus = (1 + individual perk)(1 + total-orbs perk). Example: 0.1 and 0.2 give a
		/// bonus of 1.32. With applyBonus false the bonus is 1, but the prestige multiplier still
		/// applies.
		/// </summary>
		public CocInt GetUpgradeGenerationCurrentLevel(int upgradeIndex, bool applyBonus = true) {
			CocInt generationAccumulated = _resourcesUpgradesProductionAccumulatedRatios[upgradeIndex] * 1;
			float bonusPercentage = 1.0f;
			if (applyBonus) {
				bonusPercentage = ((1 + _perkIndividualUpgradeProductionModifierList[upgradeIndex]) * (1 + GetPerkModifierValue(PerkTypes.PerkTotalOrbsModifier)));
			}
			CocInt passiveResourceProduction = new CocInt(GlobalParameters.PassiveResourceProduction);
			return passiveResourceProduction * generationAccumulated * bonusPercentage * CalculatePrestigeMultiplier ();
		}

		/// <summary>
		/// Same formula as the current level, using accumulated plus base ratio; the difference
		/// from GetUpgradeGenerationCurrentLevel is what buying one level adds.
		/// </summary>
		public CocInt GetUpgradeGenerationNextLevel(int upgradeIndex, bool applyBonus = true) {
			CocInt generationAccumulated = (_resourcesUpgradesProductionAccumulatedRatios[upgradeIndex]);
			generationAccumulated += _resourcesUpgradesProductionBaseRatios[upgradeIndex];
			float bonusPercentage = 1.0f;
			if (applyBonus) {
				bonusPercentage = ((1 + _perkIndividualUpgradeProductionModifierList[upgradeIndex]) * (1 + GetPerkModifierValue(PerkTypes.PerkTotalOrbsModifier)));
			}
			CocInt passiveResourceProduction = new CocInt(GlobalParameters.PassiveResourceProduction);
			return passiveResourceProduction * generationAccumulated * bonusPercentage * CalculatePrestigeMultiplier ();
		}

		/// <summary>
		/// Modifiers are summed rather than multiplied: 1 + upgrades-cost perk + this upgrade's
		/// price perk + prices modifier. Example: −0.1, −0.05 and 0 give a factor of 0.85. A new
		/// cost object is returned on each call.
		/// </summary>
		public UpgradeLevelUpCost GetUpgradeLevelUpCost(int upgradeIndex, bool applyBonus = true) {
			UpgradeLevelUpCost upgradeCost = new UpgradeLevelUpCost();
			upgradeCost.Cost1 = (_resourcesUpgradesCost1AccumulatedRatios[upgradeIndex]);
			if (applyBonus) {
				upgradeCost.Cost1 *= (1.0f + GetPerkModifierValue (PerkTypes.PerkUpgradesCostModifier) + GetPerkModifierValue (PerkTypes.PerkIndividualUpgradePriceModifier, upgradeIndex) + BehaviourModifiersManager.Instance.PricesModifierValue);
			}
			return upgradeCost;
		}

		/// <summary>
		/// Perk rows are laid out in blocks of NumPerksPerUpgrade per upgrade, and PerksLevel
		/// selects the next perk not yet owned. The cost is the level-up price times its
		/// FactorCost, scaled with the upgrade-perks cost perk in place of the individual price
		/// perk.
		/// </summary>
		public CocInt GetUpgradeEvolveCost (int upgradeIndex, bool applyBonus = true) {
			DataSingleUpgradeResources dataUpgradeResources = UserManager.Instance.UpgradeResources.DataUpgradeResourcesList[upgradeIndex];
			DocUpgradePerk docUpgradePerk = formulaManager.GetUpgradePerks (upgradeIndex * GlobalConstants.NumPerksPerUpgrade + dataUpgradeResources.PerksLevel);
 			CocInt cost1 = _resourcesUpgradesCost1AccumulatedRatios[upgradeIndex] * docUpgradePerk.FactorCost;
			if (applyBonus) {
				cost1 *= (1.0f + GetPerkModifierValue (PerkTypes.PerkUpgradesCostModifier) + GetPerkModifierValue (PerkTypes.PerkUpgradePerksCostModifier) + BehaviourModifiersManager.Instance.PricesModifierValue);
			}
			return cost1;

		}

		/// <summary>
		/// Reallocates both arrays at the user's upgrade count and fills them from each upgrade's
		/// stored level, so it must rerun after the upgrade list or its levels change outside the
		/// level-up path.
		/// </summary>
		public void CacheAllUpgradeResourcesProductionRatio() {
			this._resourcesUpgradesProductionAccumulatedRatios = new CocInt[UserManager.Instance.UpgradeResources.DataUpgradeResourcesList.Count];
			this._resourcesUpgradesProductionBaseRatios = new CocInt[UserManager.Instance.UpgradeResources.DataUpgradeResourcesList.Count];
			for (int i = 0; i < this._resourcesUpgradesProductionAccumulatedRatios.Length; ++i) {
				formulaManager.CalculateUpgradeResourcesProductionBaseAtLevel(i, UserManager.Instance.UpgradeResources.DataUpgradeResourcesList[i].Level, out this._resourcesUpgradesProductionAccumulatedRatios[i], out this._resourcesUpgradesProductionBaseRatios[i]);
			}
		}

		/// <summary>
		/// Reallocated and filled from the stored levels, like the production caches.
		/// </summary>
		public void CacheAllUpgradeResourcesCostRatio() {
			this._resourcesUpgradesCost1AccumulatedRatios = new CocInt[UserManager.Instance.UpgradeResources.DataUpgradeResourcesList.Count];
			for (int i = 0; i < this._resourcesUpgradesCost1AccumulatedRatios.Length; ++i) {
				formulaManager.CalculateUpgradeResourcesCostBaseAtLevel(i, UserManager.Instance.UpgradeResources.DataUpgradeResourcesList[i].Level, out this._resourcesUpgradesCost1AccumulatedRatios[i]);
			}
		}

		/// <summary>
		/// Each price is computed at the number of shots the user has already taken for that gacha.
		/// </summary>
		public void CacheGachaPrices() {
			this._gachaPrices = new CocInt[GetGachasCount()];
			for (int i = 0; i < this._gachaPrices.Length; ++i) {
				formulaManager.CalculateGachaPriceAtShot(i, UserManager.Instance.GetGachaNumShots(i), out this._gachaPrices[i]);
			}
		}

		/// <summary>
		/// Ship and building costs are both keyed on UnitsBuilding.CurrentLevel.
		/// </summary>
		public void CacheShipCostRatio() {
			formulaManager.CalculateShipCostAtLevel(UserManager.Instance.UnitsBuilding.CurrentLevel, out this._shipCost);
		}

		public void CacheBuildingCostRatio() {
			formulaManager.CalculateBuildingCostAtLevel(UserManager.Instance.UnitsBuilding.CurrentLevel, out this._buildingCost);
		}

		/// <summary>
		/// Reset to zero before summing, so calling it repeatedly does not accumulate.
		/// </summary>
		public void UpdateGlobalResourcesProductionRatio() {
			_totalResourcesProductionRatio = new CocInt(0);
			for (int i = 0; i < UserManager.Instance.UpgradeResources.DataUpgradeResourcesList.Count; ++i) {
				_totalResourcesProductionRatio += GetUpgradeGenerationCurrentLevel(i);
			}
		}

		/// <summary>
		/// Upgrade i becomes discovered once the user can afford the bonus-adjusted level-up price
		/// of upgrade i−1, so index 0 is never handled here. This changes user data and returns
		/// true only when at least one upgrade was newly marked.
		/// </summary>
		public bool IsUpgradeDiscovered() {
			DataUpgradeResources dataUpgradeResources = UserManager.Instance.UpgradeResources;
			bool result = false;
			for (int i = 1; i < dataUpgradeResources.DataUpgradeResourcesList.Count; ++i) {
				if (dataUpgradeResources.DataUpgradeResourcesList [i].Discovered == false && CanBuyUpgradeLevelUp (GetUpgradeLevelUpCost (i - 1))) {
					dataUpgradeResources.DataUpgradeResourcesList [i].Discovered = true;
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// The per-upgrade and per-hero perks read their own arrays through the index arguments;
		/// every other type reads the summed total, and those index arguments are ignored.
		/// </summary>
		public float GetPerkModifierValue(PerkTypes perkType, int upgradeIndex = 0, int heroIndex = 0) {
			switch (perkType) {
			case PerkTypes.PerkIndividualUpgradeProductionModifier:
				return this._perkIndividualUpgradeProductionModifierList[upgradeIndex];
			case PerkTypes.PerkIndividualUpgradePriceModifier:
				return this._perkIndividualUpgradePriceModifierList[upgradeIndex];
			case PerkTypes.PerkHeroLifeRecoverTimeModifier:
				return this._perkHeroLifeRecoverTimeModifierList[heroIndex];
			case PerkTypes.PerkHeroReviveTimeModifier:
				return this._perkHeroReviveTimeModifierList[heroIndex];
			default:
				return _perksTotalBonusList[(int)perkType];
			}
		}

		/// <summary>
		/// A PerksLevel of 5 means no further perk, and −1 signals this; otherwise the result is
		/// the RequiredUpgradeLevel of the next perk row.
		/// </summary>
		public int GetRequiredUpgradeLevelForNextEvolve(int upgradeIndex) {
			DataSingleUpgradeResources dataSingleUpgradeResources = UserManager.Instance.UpgradeResources.DataUpgradeResourcesList[upgradeIndex];
			if (dataSingleUpgradeResources.PerksLevel == 5 ){
				return -1;
			}
			DocUpgradePerk docUpgradePerk = formulaManager.GetUpgradePerks (upgradeIndex * GlobalConstants.NumPerksPerUpgrade + dataSingleUpgradeResources.PerksLevel);
			return docUpgradePerk.RequiredUpgradeLevel;
		}

		/// <summary>
		/// The next purchase is an evolve only while the level equals the required level exactly.
		/// TryToBuyUpgradeLevelUpOrEvolve then evolves instead of levelling, so the level cannot
		/// move past that point until the perk is bought.
		/// </summary>
		public bool IsNextUpgradeBuyEvolve(int upgradeIndex) {
			DataSingleUpgradeResources dataSingleUpgradeResources = UserManager.Instance.UpgradeResources.DataUpgradeResourcesList[upgradeIndex];
			int requiredUpgradeLevelForNextEvolve = GetRequiredUpgradeLevelForNextEvolve (upgradeIndex);
			if (requiredUpgradeLevelForNextEvolve < 0) {
				return false;
			}
			return dataSingleUpgradeResources.Level == GetRequiredUpgradeLevelForNextEvolve (upgradeIndex);
		}

		/// <summary>
		/// A null cost counts as unaffordable; otherwise the check compares it with Resource1.
		/// </summary>
		public bool CanBuyUpgradeEvolve (CocInt cost){
			if (cost == null) {
				return false;
			}
			return UserManager.Instance.Resource1 >= cost;
		}

		public bool CanBuyUpgradeLevelUp(UpgradeLevelUpCost cost) {
			if (cost == null || cost.Cost1 == null) {
				return false;
			}
			return UserManager.Instance.Resource1 >= cost.Cost1;
		}

		public bool WhichResourceCanBuyUpgradeLevelUp(UpgradeLevelUpCost cost) {
			if (cost == null || cost.Cost1 == null) {
				return false;
			}
			return UserManager.Instance.Resource1 >= cost.Cost1;
		}

		/// <summary>
		/// Returns false with nothing changed when the price cannot be paid.
		/// </summary>
		public bool TryToBuyUpgradeLevelUpOrEvolve(int upgradeIndex) {
			DataSingleUpgradeResources dataSingleUpgradeResource = UserManager.Instance.UpgradeResources.DataUpgradeResourcesList[upgradeIndex];
			if (IsNextUpgradeBuyEvolve(upgradeIndex)) {
				// The perk row is read before PerksLevel is incremented, so the bonus added is the
				// perk just bought. Total production is re-summed because the perk may change
				// production.
				DocUpgradePerk docUpgradePerk = formulaManager.GetUpgradePerks (upgradeIndex * GlobalConstants.NumPerksPerUpgrade + dataSingleUpgradeResource.PerksLevel);
				CocInt cost = GetUpgradeEvolveCost(upgradeIndex);
				if (CanBuyUpgradeEvolve(cost)) {
					dataSingleUpgradeResource.PerksLevel++;
					AddPerkBonusToTotal(docUpgradePerk, upgradeIndex);
					GameBuilderManager.Instance.UpdateResource1(-cost, false);
					UpdateGlobalResourcesProductionRatio();
					NotifyOnUpgradeEvolve(upgradeIndex);
					AudioManager.Instance.PlayAudio (Sounds.AudioUIUpgradeEvolve, false);
					AnalyticsManager.Instance.SendEventPerk (dataSingleUpgradeResource.PerksLevel, upgradeIndex);
					return true;
				} else {
					return false;
				}
			}
			else {
				// The cost is read before the level changes, so the user pays for the level being
				// bought. The cached ratios are then advanced in place from their ref values
				// rather than recomputed from the new level.
				UpgradeLevelUpCost cost = GetUpgradeLevelUpCost(upgradeIndex);
				if (CanBuyUpgradeLevelUp(cost)) {
					dataSingleUpgradeResource.Level++;
					// Incremented once per level bought, for any upgrade.
					UserManager.Instance.UpgradeResources.NumUpgradeResources++;
					formulaManager.CalculateNextUpgradeResourcesBase(upgradeIndex, ref this._resourcesUpgradesProductionAccumulatedRatios[upgradeIndex], ref this._resourcesUpgradesProductionBaseRatios[upgradeIndex]);
					formulaManager.CalculateNextUpgradeResourcesCostBase(upgradeIndex, ref this._resourcesUpgradesCost1AccumulatedRatios[upgradeIndex]);
					GameBuilderManager.Instance.UpdateResource1(-cost.Cost1, false);
					UpdateGlobalResourcesProductionRatio();
					NotifyOnUpgradeLevelUp(upgradeIndex);
					// A new builder villager is activated when an even-indexed upgrade reaches
					// level 1.
					if (dataSingleUpgradeResource.Level == 1 && upgradeIndex % 2 == 0) {
						GameBuilderManager.Instance.ActivateNewBuilderVillager();
					}
					AudioManager.Instance.PlayAudio (Sounds.AudioUIUpgradeOrbs, false);
					AnalyticsManager.Instance.SendEventUpgrade (upgradeIndex, dataSingleUpgradeResource.Level);
					return true;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// Returns the global PlayerArmyAmountUnits and does not depend on the ship's level.
		/// </summary>
		public int GetShipStrengthCurrentLevel() {
			return GlobalParameters.PlayerArmyAmountUnits;
		}

		/// <summary>
		/// Factor = 1 + prices modifier + ship price perk, applied to the cached _shipCost.
		/// Example: 0.1 and −0.2 give 0.9 × cost.
		/// </summary>
		public CocInt GetShipCostAtNextLevel() { 
			return (1f + BehaviourModifiersManager.Instance.PricesModifierValue + GetPerkModifierValue(PerkTypes.PerkShipUpgradesPriceModifier)) * this._shipCost;
		}

		/// <summary>
		/// Affordability is measured against Resource1, through GetUserResourceForShip.
		/// </summary>
		public bool CanShipLevelUp() {
			return GetShipCostAtNextLevel() <= GetUserResourceForShip();
		}

		public CocInt GetUserResourceForShip() {
			return UserManager.Instance.Resource1;
		}

		public bool IsNextShipBuyEvolve() {
			int nextLevel = UserManager.Instance.Ship.CurrentLevel + 1;
			return nextLevel % 1 == 0;
		}

		public int GetShipNextEvolveLevel() {
			int currentShipLevel = UserManager.Instance.Ship.CurrentLevel;
			return currentShipLevel + 1 - (currentShipLevel % 1);
		}

		/// <summary>
		/// Listeners are notified on failure too, with false, so they can react to a refused
		/// attempt.
		/// </summary>
		public void TryShipLevelUp() {
			if (CanShipLevelUp()) {
				ShipLevelUp();
				NotifyOnShipTryLevelUp(true);
			}
			else {
				NotifyOnShipTryLevelUp(false);
			}
		}

		/// <summary>
		/// Only the units cost perk applies here; the general prices modifier used for ships and
		/// upgrades does not.
		/// </summary>
		public CocInt GetBuildingCostAtCurrentLevel(bool applyBonus = true) {
			CocInt cost = _buildingCost;
			if (applyBonus){
				cost = _buildingCost * (1f + GetPerkModifierValue(PerkTypes.PerkUnitsCostModifier));
			}
			return cost;
		}

		/// <summary>
		/// A cache miss builds a new army on each call and does not store it. The three ratios are
		/// read by position as A, B and C. The reward is scaled by the prestige multiplier current
		/// at build time.
		/// </summary>
		public DocEnemyArmy GetEnemyArmyAtLevel(int stage) {
			if (_enemyArmyCache != null && _enemyArmyCache.Stage == stage) {
				return _enemyArmyCache;
			}
			DocEnemyArmy docEnemyArmy = new DocEnemyArmy();
			docEnemyArmy.Stage = stage;
			docEnemyArmy.EnemyLevel = formulaManager.CalculateEnemyArmyLevelAtStage(stage);
			float[] ratios = formulaManager.CalculateEnemyArmyRatioUnitsAtStage(stage);
			docEnemyArmy.Ratio_A = ratios[0];
			docEnemyArmy.Ratio_B = ratios[1];
			docEnemyArmy.Ratio_C = ratios[2];
			docEnemyArmy.Reward = formulaManager.CalculateEnemyArmyRewardAtStage(stage) * CalculatePrestigeMultiplier();
			docEnemyArmy.IAEnemeyUseHeroOption = formulaManager.CalculateEnemyArmyIAEnemyUseHeroOptionAtStage(stage);
			docEnemyArmy.IAEnemeyUsePowerupOption = formulaManager.CalculateEnemyArmyIAEnemyUsePowerupOptionAtStage(stage);
			docEnemyArmy.EnemyAmount = formulaManager.CalculateEnemyArmyAmountAtStage(stage);
			return docEnemyArmy;
		}

		/// <summary>
		/// Uses the user's current stage, so it must be called again after the stage changes for
		/// later lookups to hit the cache.
		/// </summary>
		public void CacheEnemyArmy() {
			_enemyArmyCache = GetEnemyArmyAtLevel(UserManager.Instance.Stage);
		}

		/// <summary>
		/// After notifying, it runs discovery, which can mark upgrades discovered, and then sends
		/// the ship level-up and evolve states.
		/// </summary>
		public void CheckIfC1EconomyChanged() {
			NotifyOnC1EconomyChange();
			CheckAndNotifyOnUpgradeDiscovery();
			CheckAndNotifyOnShipCanLevelUp();
			CheckAndNotifyOnShipCanEvolve();
		}

		public void CheckIfC2EconomyChanged() {
			NotifyOnC2EconomyChange();
		}

		public void CheckIfHCEconomyChanged() {
			NotifyOnHCEconomyChange();
		}

		public void CheckIfPPEconomyChanged() {
			NotifyOnPPEconomyChange();
		}

		/// <summary>
		/// An upgrade counts as new when it is discovered but still at level 0.
		/// </summary>
		public bool CheckIfAnyNewUpgrade () {
			List<DataSingleUpgradeResources> dataSingleUpgradeResourcesList = UserManager.Instance.UpgradeResources.DataUpgradeResourcesList;
			for (int i = 0; i < dataSingleUpgradeResourcesList.Count; ++i) {
				if (dataSingleUpgradeResourcesList[i].Discovered && dataSingleUpgradeResourcesList[i].Level < 1) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Same as CheckIfAnyNewUpgrade, but the upgrade's bonus-adjusted level-up price must also
		/// be affordable.
		/// </summary>
		public bool CheckIfCanBuyNewUpgrade () {
			List<DataSingleUpgradeResources> dataSingleUpgradeResourcesList = UserManager.Instance.UpgradeResources.DataUpgradeResourcesList;
			for (int i = 0, length = dataSingleUpgradeResourcesList.Count; i < length; ++i) {
				if (dataSingleUpgradeResourcesList[i].Discovered && dataSingleUpgradeResourcesList[i].Level < 1 && CanBuyUpgradeLevelUp (GetUpgradeLevelUpCost (i))) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Paired with SetAllDiscoveredUpgradesAsVisited, which clears this condition for every
		/// discovered upgrade.
		/// </summary>
		public bool CheckIfThereIsNotVisitedUpgrades() {
			List<DataSingleUpgradeResources> dataSingleUpgradeResourcesList = UserManager.Instance.UpgradeResources.DataUpgradeResourcesList;
			for (int i = 0, length = dataSingleUpgradeResourcesList.Count; i < length; ++i) {
				if (dataSingleUpgradeResourcesList [i].Discovered && !dataSingleUpgradeResourcesList [i].Visited) {
					return true;
				}
			}
			return false;
		}

		public void SetAllDiscoveredUpgradesAsVisited(){
			List<DataSingleUpgradeResources> dataSingleUpgradeResourcesList = UserManager.Instance.UpgradeResources.DataUpgradeResourcesList;
			for (int i = 0, length = dataSingleUpgradeResourcesList.Count; i < length; ++i) {
				if (dataSingleUpgradeResourcesList [i].Discovered) {
					dataSingleUpgradeResourcesList [i].Visited = true;
				}
			}
		}

		/// <summary>
		/// User data is reset first, because perk totals, the ratio caches and the production sum
		/// are all rebuilt from it. Listeners and villagers are updated only after the caches are
		/// consistent.
		/// </summary>
		public void ResetUpgrades() {
			UserManager.Instance.ResetUpgradeResources ();
			RecalculatePerksTotalBonus();
			CacheAllUpgradeResourcesProductionRatio();
			CacheAllUpgradeResourcesCostRatio();
			UpdateGlobalResourcesProductionRatio();
			NotifyOnUpgradeReset();
			GameBuilderManager.Instance.ResetBuilderVillagers();
		}

		/// <summary>
		/// The ship, building and unit level are reset before the costs are recached, so the cached
		/// prices match level after reset when listeners are notified.
		/// </summary>
		public void ResetShip() {
			GameBuilderManager.Instance.UnitsBuilding.Reset ();
			GameBuilderManager.Instance.Ship.Reset ();
			UserManager.Instance.ResetUnitLevel ();
			CacheShipCostRatio ();
			CacheBuildingCostRatio ();
			NotifyOnShipReset ();
		}

		/// <summary>
		/// In first-battle tutorial mode, enemy stats come from TutorialData. Otherwise the flag
		/// passed to the formulas is true for every type except WarriorEnemy, and both the float
		/// and CocInt forms of HP and damage are filled.
		/// </summary>
		public DocUnitStats GetWarriorStats(int unitLevel, Type type) {
			if (GameBattleManager.Instance.IsModeFirstBattleFtue() && type == typeof (WarriorEnemy)){
				return TutorialData.Instance.ConfigFirstBattleEnemyStats();
			}
			DocUnitStats docUnitStats = new DocUnitStats ();
			float hp;
			float damage;
			CocInt bigHp;
			CocInt bigDamage;
			formulaManager.CalculateStatUnitsHPAtLevel(unitLevel, type != typeof(WarriorEnemy), out hp, out bigHp);
			formulaManager.CalculateStatUnitsDamageAtLevel(unitLevel, type != typeof(WarriorEnemy), out damage, out bigDamage);
			docUnitStats.Hp = hp;
			docUnitStats.Damage = damage;
			docUnitStats.BigHp = bigHp;
			docUnitStats.BigDamage = bigDamage;
			return docUnitStats;
		}

		/// <summary>
		/// Returns zero whenever the user's stage is negative, whatever stage is asked for.
		/// </summary>
		public CocInt GetRewardForStage(int stage) {
			if (UserManager.Instance.Stage < 0) {
				return new CocInt(0);
			}
			return GetEnemyArmyAtLevel(stage).Reward;
		}

		/// <summary>
		/// The hero type selects a tier from the heroes table; rank, tier and level then feed each
		/// of the four stat formulas.
		/// </summary>
		public DocTierLevel GetDocTierHeroes(int heroRank, int heroType, int heroLevel) {
			int tier = formulaManager.GetHeroes (heroType).Tier;
			return new DocTierLevel() {
				Health = formulaManager.CalculateTierHeroHealthAtLevel(heroRank, tier, heroLevel),
				Damage = formulaManager.CalculateTierHeroDamageAtLevel(heroRank, tier, heroLevel),
				TimeRevive = formulaManager.CalculateTierHeroTimeReviveAtLevel(heroRank, tier, heroLevel),
				TimeAddLife = formulaManager.CalculateTierHeroTimeAddLifeAtLevel(heroRank, tier, heroLevel)
			};
		}

		/// <summary>
		/// Amount = floor(EnemyAmount × archetype ratio). Example: 10 × 0.35 = 3.5 gives 3. A
		/// negative stage or an unlisted archetype gives 0.
		/// </summary>
		public int GetEnemyWarriorAmount(Fighter.FighterArquetype type, int stageLevel) {
			if (stageLevel >= 0) {
				DocEnemyArmy docEnemyArmy = GetEnemyArmyAtLevel(stageLevel);
				switch (type) {
				case Fighter.FighterArquetype.A:
					return Mathf.FloorToInt(docEnemyArmy.EnemyAmount * docEnemyArmy.Ratio_A);
				case Fighter.FighterArquetype.B:
					return Mathf.FloorToInt (docEnemyArmy.EnemyAmount * docEnemyArmy.Ratio_B);
				case Fighter.FighterArquetype.C:
					return Mathf.FloorToInt (docEnemyArmy.EnemyAmount * docEnemyArmy.Ratio_C);
				default:
					return 0;
				}
			} else {
				return 0;
			}
		}

		/// <summary>
		/// −1 marks a negative stage, for which no army exists.
		/// </summary>
		public int GetEnemyUnitLevel(int stageLevel) {
			if (stageLevel >= 0) {
				DocEnemyArmy docEnemyArmy = GetEnemyArmyAtLevel(stageLevel);
				return docEnemyArmy.EnemyLevel;
			}
			else {
				return -1;
			}
		}

		/// <summary>
		/// The lookups from here on pass straight to formulaManager and rely on data that LoadData
		/// has already loaded.
		/// </summary>
		public int[] GetEnemyHeroes(int stage) {
			return formulaManager.GetEnemyHeroes(stage);
		}

		public DocEnemyHeroes GetDocEnemyHeroes(int stage) {
			return formulaManager.GetDocEnemyHeroes(stage);
		}

		public int[] GetEnemyPowerups(int stage) {
			return formulaManager.GetEnemyPowerups(stage);
		}

		public DocEnemyPowerups GetDocEnemyPowerups(int stage) {
			return formulaManager.GetDocEnemyPowerups(stage);
		}

		public DocIAEnemy GetIAEnemyUseHero(int stage) {
			return formulaManager.GetIAEnemyUseHero(stage);
		}

		public DocIAEnemy GetIAEnemyUsePowerup(int stage) {
			return formulaManager.GetIAEnemyUsePowerup(stage);
		}

		public CocInt CalculateBasePrestigePoints() {
			return formulaManager.CalculateBasePrestigePoints();
		}

		public float CalculateEnemyArmyPotential(int stage) {
			return formulaManager.CalculateEnemyArmyPotential(stage);
		}

		public CocInt CalculateEnemyArmyRewardAtStage(int stage) {
			return formulaManager.CalculateEnemyArmyRewardAtStage(stage);
		}

		public float CalculateAllyArmyPotential() {
			return formulaManager.CalculateAllyArmyPotential();
		}

		public DocUpgradePerk GetUpgradePerks(int index) {
			return formulaManager.GetUpgradePerks(index);
		}

		public int GetUpgradePerksCount() {
			return formulaManager.GetUpgradePerksCount();
		}

		public DocOffering GetOfferings(int index) {
			return formulaManager.GetOfferings(index);
		}

		public int GetOfferingsCount() {
			return formulaManager.GetOfferingsCount();
		}

		public DocBehaviourModifier GetBehaviourModifiers(int index) {
			return formulaManager.GetBehaviourModifiers(index);
		}

		public int GetBehaviourModifiersCount() {
			return formulaManager.GetBehaviourModifiersCount();
		}

		public DocMetaSkill GetMetaSkills(int index) {
			return formulaManager.GetMetaSkills(index);
		}

		public int GetMetaSkillsCount() {
			return formulaManager.GetMetaSkillsCount();
		}

		public DocHero GetHeroes(int heroType) {
			return formulaManager.GetHeroes(heroType);
		}

		public int GetHeroesCount() {
			return formulaManager.GetHeroesCount();
		}

		public List<DocSkillsUpgradeRequisites> GetSkillsUpgradeRequisites(int index) {
			return formulaManager.GetSkillsUpgradeRequisites(index);
		}

		public List<DocHeroesAffinity> GetHeroesAffinity(int index) {
			return formulaManager.GetHeroesAffinity(index);
		}

		public DocGachaReward GetGachaReward(int gachaIndex, int rewardIndex) {
			return formulaManager.GetGachaReward(gachaIndex, rewardIndex);
		}

		public int GetGachaRewardsCount(int gachaIndex) {
			return formulaManager.GetGachaRewardsCount(gachaIndex);
		}

		public DocGacha GetGacha(int gachaIndex) {
			return formulaManager.GetGacha(gachaIndex);
		}

		public int GetGachasCount() {
			return formulaManager.GetGachasCount();
		}

		/// <summary>
		/// Reads the cached price, so it reflects shots only as far as CacheGachaPrices or
		/// UpdateGachaPrice have applied them.
		/// </summary>
		public CocInt GetGachaPrice(int gachaIndex) {
			return this._gachaPrices [gachaIndex];
		}

		public CocInt GetGachaPriceMultiple(int gachaIndex) {
			return formulaManager.CalculateGachaPriceMultiple(gachaIndex);
		}

		/// <summary>
		/// Advances the cached price in place from the given shot count; call it after each shot so
		/// GetGachaPrice stays current.
		/// </summary>
		public void UpdateGachaPrice(int gachaIndex, int numShots) {
			formulaManager.CalculateNextGachaPrice (gachaIndex, numShots, ref this._gachaPrices [gachaIndex]);
		}

		public DocShopGems GetShopGems(int index) {
			return formulaManager.GetShopGems(index);
		}

		public int GetShopGemsCount() {
			return formulaManager.GetShopGemsCount();
		}

		public DocShopItems GetShopItems(int index) {
			return formulaManager.GetShopItems(index);
		}

		public int GetShopItemsCount() {
			return formulaManager.GetShopItemsCount();
		}

		public void UpdateSeedRandomUnits() {
			formulaManager.UpdateSeedRandomUnits();
		}

		public void CalculateBuildingCostAtLevel(int level, out CocInt buildingCostC1) {
			formulaManager.CalculateBuildingCostAtLevel(level, out buildingCostC1);
		}

		public void CalculateNextBuildingCost(int level, ref CocInt buildingCostC1) {
			formulaManager.CalculateBuildingCostAtLevel(level, out buildingCostC1);
		}

		public float CalculateBonusByMerge(HeroData baseHero, HeroData mergedHero) {
			return formulaManager.CalculateBonusByMerge(baseHero, mergedHero);
		}

		public CocInt CalculateExperiencePointsByMerge(HeroData baseHero, HeroData mergedHero) {
			return formulaManager.CalculateExperiencePointsByMerge(baseHero, mergedHero);
		}

		public CocInt CalculateExperiencePointsThresholdForLevelAndRank(HeroData baseHero) {
			return formulaManager.CalculateExperiencePointsThresholdForLevelAndRank(baseHero);
		}

		public CocInt CalculateExperiencePointsThresholdForLevelAndRank(int heroLevel, int heroRank) {
			return formulaManager.CalculateExperiencePointsThresholdForLevelAndRank(heroLevel, heroRank);
		}

		public CocInt CalculateC2ByMergeHeroes(HeroData baseHero, CocInt experiencePoints) {
			return formulaManager.CalculateC2ByMergeHeroes(baseHero, experiencePoints);
		}

		public CocInt CalculateC2UpgradeRank(HeroData baseHero) {
			return formulaManager.CalculateC2UpgradeRankHero(baseHero);
		}

		public CocInt CalculateC2UpgradeSkill(HeroData baseHero) {
			return formulaManager.CalculateC2UpgradeSkillHero(baseHero);
		}

		/// <summary>
		/// Fills the three fast-forward fields in place; the getters return these values until the
		/// next call or until InitCaches zeroes them.
		/// </summary>
		public void CalculateFastForwardQuantities() {
			formulaManager.CalculateFastForwardQuantities (ref _fastForwardC1Cost, ref _fastForwardC2Reward, ref _fastForwardTargetStage);
		}

		public int CalculateDifferenceLevelsForFastForward() {
			return formulaManager.CalculateDifferenceLevelsForFastForward ();
		}

		public float CalculatePrestigeMultiplierBase() {
			return formulaManager.CalculatePrestigeMultiplierBase ();
		}

		public CocInt CalculatePrestigeMultiplier() {
			return formulaManager.CalculatePrestigeMultiplier();
		}

		public CocInt CalculatePrestigeMultiplier(CocInt prestigePoints) {
			return formulaManager.CalculatePrestigeMultiplier(prestigePoints);
		}

		/// <summary>
		/// The cached fast-forward price is scaled by the units cost perk, the same perk that
		/// building costs use.
		/// </summary>
		public CocInt GetFastForwardCost(bool applyBonus = true) {
			CocInt cost = _fastForwardC1Cost;
			if (applyBonus) {
				cost *= (1 + GetPerkModifierValue (PerkTypes.PerkUnitsCostModifier));
			}
			return cost;
		}

		/// <summary>
		/// The prestige multiplier is applied at each read, so the reward follows prestige changes
		/// without recalculation.
		/// </summary>
		public CocInt GetFastForwardReward() {
			return _fastForwardC2Reward * CalculatePrestigeMultiplier ();
		}

		public int GetFastForwardTargetStage() {
			return _fastForwardTargetStage;
		}

		public DocCollectible GetCollectible(int index) {
			return formulaManager.GetCollectible(index);
		}

		public int GetCollectiblesCount() {
			return formulaManager.GetCollectiblesCount();
		}

		/// <summary>
		/// Ally stats use the user's unit level and per-type unit counts; enemy stats use
		/// EnemyLevel and the A, B and C amounts of the current stage. In first-battle tutorial
		/// mode the enemy hero ranks are set to null and the enemy amounts become three zeros.
		/// </summary>
		public void GetPowerInBattle(ref CocInt playerPower, ref CocInt enemyPower) {
			DocEnemyHeroes docEnemyHeroes = GetDocEnemyHeroes (UserManager.Instance.Stage);
			int[] amounts = new int[]{ EnemyAAmount, EnemyBAmount, EnemyCAmount };
			if (GameBuilderManager.Instance.IsModeFirstBattleFtue()){
				docEnemyHeroes.Ranks = null;
				amounts = new int[3];
			}
			formulaManager.CalculatePowerInBattle(GetWarriorStats(UserManager.Instance.UnitLevel, typeof(WarriorAlly)),
				GetWarriorStats(EnemyLevel, typeof(WarriorEnemy)),
				new int[]{UserManager.Instance.UnitAAmount, UserManager.Instance.UnitBAmount, UserManager.Instance.UnitCAmount},
				amounts,
				HeroesManager.Instance.DeckPlayerHeroes, docEnemyHeroes, ref playerPower, ref enemyPower);
		}

		public CocInt GetCurrentShipCost() {
			return this._shipCost;
		}

		/// <summary>
		/// The null check skips the call when nothing is subscribed.
		/// </summary>
		public void NotifyOnInventoryItemChanged() {
			if (OnInventoryItemChanged != null) {
				OnInventoryItemChanged.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The cost is taken from the cached _shipCost before anything changes and is handed to
		/// Ship.Evolve or Ship.LevelUp; this method does not deduct it. Only the evolve branch
		/// advances the cached ship and building costs and raises the evolve notification.
		/// </summary>
		private void ShipLevelUp() {
			CocInt costForThisLevel = GetShipCostAtNextLevel ();

			if (IsNextShipBuyEvolve ()) {
				//Calculate buildings cost next level
				formulaManager.CalculateNextBuildingCost(ref this._buildingCost);
				formulaManager.CalculateNextShipCost(ref this._shipCost);

				GameBuilderManager.Instance.Ship.Evolve (costForThisLevel);
				GameBuilderManager.Instance.UnitsBuilding.LevelUp ();
				UserManager.Instance.LevelUnitUp ();
				AudioManager.Instance.PlayAudio (Sounds.AudioUIShipEvolve, false);
				NotifyOnShipTryEvolve();
			} else {
				GameBuilderManager.Instance.UnitsBuilding.LevelUp ();
				GameBuilderManager.Instance.Ship.LevelUp (costForThisLevel);
				AudioManager.Instance.PlayAudio (Sounds.AudioUIShipLevelUp, false);
			}
		}

		/// <summary>
		/// Rebuilds every perk sum from scratch: all arrays are zeroed, then each owned perk is
		/// replayed. For upgrade i, these are the first PerksLevel rows of its block, starting at i
		/// × NumPerksPerUpgrade.
		/// </summary>
		private void RecalculatePerksTotalBonus() {
			int lenghtUpgrades = UserManager.Instance.UpgradeResources.DataUpgradeResourcesList.Count;
			int lenghtHeroes = formulaManager.GetHeroesCount();
			this._perksTotalBonusList = CreateOrResetFloatArray(this._perksTotalBonusList, (int)PerkTypes.Max);
			this._perkIndividualUpgradeProductionModifierList = CreateOrResetFloatArray(this._perkIndividualUpgradeProductionModifierList, lenghtUpgrades);
			this._perkIndividualUpgradePriceModifierList = CreateOrResetFloatArray(this._perkIndividualUpgradePriceModifierList, lenghtUpgrades);
			this._perkHeroLifeRecoverTimeModifierList = CreateOrResetFloatArray(this._perkHeroLifeRecoverTimeModifierList, lenghtHeroes);
			this._perkHeroReviveTimeModifierList = CreateOrResetFloatArray(this._perkHeroReviveTimeModifierList, lenghtHeroes);
			for (int i = 0; i < lenghtUpgrades; ++i) {
				DataSingleUpgradeResources dataSingleUpgradeResource = UserManager.Instance.UpgradeResources.DataUpgradeResourcesList[i];
				for (int k = 0; k < dataSingleUpgradeResource.PerksLevel; ++k) {
					DocUpgradePerk docUpgradePerk = formulaManager.GetUpgradePerks (i * GlobalConstants.NumPerksPerUpgrade + k);
					AddPerkBonusToTotal (docUpgradePerk, i);
				}
			}
		}

		/// <summary>
		/// A null array is allocated at count; otherwise the first count entries are zeroed and the
		/// same array is returned.
		/// </summary>
		float[] CreateOrResetFloatArray(float[] array, int count) {
			if (array == null) {
				array = new float[count];
			} else {
				for (int i = 0; i < count; i++) {
					array [i] = 0f;
				}
			}
			return array;
		}

		/// <summary>
		/// Values are added, so perks of one type stack. Hero perks are indexed by the perk's
		/// SubType, while individual upgrade perks use the upgrade index passed in.
		/// </summary>
		void AddPerkBonusToTotal(DocUpgradePerk docUpgradePerk, int upgradeIndex = 0) {
			switch (docUpgradePerk.PerkType) {
			case PerkTypes.PerkIndividualUpgradeProductionModifier:
				this._perkIndividualUpgradeProductionModifierList [upgradeIndex] += docUpgradePerk.ModifierValue;
				break;
			case PerkTypes.PerkIndividualUpgradePriceModifier:
				this._perkIndividualUpgradePriceModifierList [upgradeIndex] += docUpgradePerk.ModifierValue;
				break;
			case PerkTypes.PerkHeroLifeRecoverTimeModifier:
				this._perkHeroLifeRecoverTimeModifierList [docUpgradePerk.SubType] += docUpgradePerk.ModifierValue;
				break;
			case PerkTypes.PerkHeroReviveTimeModifier:
				this._perkHeroReviveTimeModifierList [docUpgradePerk.SubType] += docUpgradePerk.ModifierValue;
				break;
			default:
				this._perksTotalBonusList[(int) docUpgradePerk.PerkType] += docUpgradePerk.ModifierValue;
				break;
			}
		}



		/// <summary>
		/// The window is open while StarterPackNextEvent &lt; now &lt; StarterPackNextEvent +
		/// StarterPackDuration minutes. sendEvent is true only when the state flips, so the change
		/// event fires once per transition. Example: start at minute 0 with a duration of 60;
		/// minute 30 is open, and at minute 65 it closes and a new start is set.
		/// </summary>
		void CheckStarterPack(){
			DateTime abort = UserManager.Instance.StarterPackNextEvent.AddMinutes(GlobalParameters.StarterPackDuration);
			if ((UserManager.Instance.StarterPackNextEvent < TimeUtil.Instance.Now()) && (abort > TimeUtil.Instance.Now())){
				bool sendEvent = !_isStarterPackActive;
				this._isStarterPackActive = true;
				EnableEvent(sendEvent);
			}else{
				bool sendEvent = _isStarterPackActive;
				this._isStarterPackActive = false;
				DisableEvent(sendEvent);
				// Before the window opens, the start lies in the future and is left unchanged; it
				// is moved only once it has passed.
				if (UserManager.Instance.StarterPackNextEvent < TimeUtil.Instance.Now()){
					SetNewEvent();
				}
			}
		}
		
		/// <summary>
		/// Opening and closing raise the same event, and listeners read IsStarterPackActive to
		/// learn the new state.
		/// </summary>
		void EnableEvent(bool sendEvent){
			
			if (OnStarterPackEventChange != null && sendEvent) {
				OnStarterPackEventChange (this, EventArgs.Empty);
			}
		}
		
		void DisableEvent(bool sendEvent){
			if (OnStarterPackEventChange != null && sendEvent) {
				OnStarterPackEventChange (this, EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// The first scheduling adds only the wait. Later ones add duration plus wait, because the
		/// stored value still holds the start of the window that just ended. Example: duration 60
		/// and wait 120 move the start 180 minutes later. Since Update runs each frame, repeated
		/// calls keep moving the start until it lies in the future or the window covers now.
		/// </summary>
		void SetNewEvent(){
			int nextActivation;
			if (UserManager.Instance.FirstStarterPackEventSet){
				nextActivation = GlobalParameters.StarterPackDuration + GlobalParameters.StarterPackWaitDuration;
			}else{
				nextActivation = GlobalParameters.StarterPackWaitDuration;
				UserManager.Instance.FirstStarterPackEventSet = true;
			}
			UserManager.Instance.StarterPackNextEvent = UserManager.Instance.StarterPackNextEvent.AddMinutes (nextActivation);
		}
	
		#region Notify
		/// <summary>
		/// Each notifier below checks for subscribers before invoking.
		/// </summary>
		void NotifyOnC1EconomyChange() {
			if (OnC1EconomyChange != null) {
				OnC1EconomyChange (this, EventArgs.Empty);
			}
		}

		void NotifyOnC2EconomyChange() {
			if (OnC2EconomyChange != null) {
				OnC2EconomyChange (this, EventArgs.Empty);
			}
		}
		void NotifyOnHCEconomyChange() {
			if (OnHCEconomyChange != null) {
				OnHCEconomyChange (this, EventArgs.Empty);
			}
		}
		void NotifyOnPPEconomyChange() {
			if (OnPPEconomyChange != null) {
				OnPPEconomyChange (this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The upgrade and discovery handlers take no sender or arguments, unlike the currency
		/// events.
		/// </summary>
		void NotifyOnUpgradeReset() {
			if (OnUpgradeReset != null) {
				OnUpgradeReset.Invoke ();
			}
		}

		void NotifyOnUpgradeLevelUp(int upgradeIndex) {
			if (OnUpgradeLevelUp != null) {
				OnUpgradeLevelUp.Invoke (upgradeIndex);
			}
		}

		void NotifyOnUpgradeEvolve(int upgradeIndex) {
			if (OnUpgradeEvolve != null) {
				OnUpgradeEvolve.Invoke (upgradeIndex);
			}
		}

		/// <summary>
		/// IsUpgradeDiscovered runs and marks upgrades even when nothing is subscribed; the event
		/// is raised only when something was newly discovered.
		/// </summary>
		void CheckAndNotifyOnUpgradeDiscovery () {
			if (IsUpgradeDiscovered ()) {
				if (OnUpgradeDiscovery != null) {
					OnUpgradeDiscovery.Invoke ();
				}
			}
		}

		/// <summary>
		/// Sends the ship's evolve state on every call, not only when it changes.
		/// </summary>
		void CheckAndNotifyOnShipCanEvolve () {
			if (OnShipCanEvolve != null) {
				OnShipCanEvolve.Invoke (GameBuilderManager.Instance.Ship.CheckIfCanEvolveWithCurrentResources ());
			}
		}

		void CheckAndNotifyOnShipCanLevelUp () {
			if (OnShipCanLevelUp != null) {
				OnShipCanLevelUp.Invoke (CanShipLevelUp ());
			}
		}

		void NotifyOnShipTryLevelUp(bool shipLeveledUp) {
			if (OnShipTryLevelUp != null) {
				OnShipTryLevelUp.Invoke (shipLeveledUp);
			}
		}

		/// <summary>
		/// Ship evolve and reset handlers receive null in place of EventArgs, so they must not
		/// dereference their second argument.
		/// </summary>
		void NotifyOnShipTryEvolve() {
			if (OnShipTryEvolve != null) {
				OnShipTryEvolve (this, null);
			}
		}

		void NotifyOnShipReset() {
			if (OnShipReset != null) {
				OnShipReset (this, null);
			}
		}
		#endregion

		#region Fast Forward
		/// <summary>
		/// Zeroes the values so the getters return zero until CalculateFastForwardQuantities fills
		/// them.
		/// </summary>
		void CacheFastForward() {
			_fastForwardC1Cost = new CocInt (0);
			_fastForwardC2Reward = new CocInt (0);
			_fastForwardTargetStage = 0;
		}
		#endregion

		/// <summary>
		/// The delegate shapes differ: the currency, ship reset, evolve, starter-pack and inventory
		/// handlers take sender and args, while the others take no arguments, an upgrade index or a
		/// bool state.
		/// </summary>
		public delegate void OnC1EconomyChangeEventHandler(object sender, EventArgs e);
		public delegate void OnC2EconomyChangeEventHandler(object sender, EventArgs e);
		public delegate void OnHCEconomyChangeEventHandler(object sender, EventArgs e);
		public delegate void OnPPEconomyChangeEventHandler(object sender, EventArgs e);
		public delegate void OnUpgradeResetEventHandler();
		public delegate void OnUpgradeLevelUpEventHandler(int upgradeIndex);
		public delegate void OnUpgradeEvolveEventHandler(int upgradeIndex);
		public delegate void OnUpgradeDiscoveryEventHandler();
		public delegate void OnShipCanEvolveEventHandler(bool b);
		public delegate void OnShipCanUpgradeEventHandler(bool b);
		public delegate void OnShipTryUpgradeEventHandler(bool b);
		public delegate void OnShipResetEventHandler(object sender, EventArgs e);
		public delegate void OnShipEvolveEventHandler(object sender, EventArgs e);
		public delegate void OnStarterPackEventChangeHandler(object sender, EventArgs e);
		public delegate void OnInventoryItemChangedEventChangeHandler(object sender, EventArgs e);

		/// <summary>
		/// Holds a single cost field. CanBuyUpgradeLevelUp treats a null object or a null Cost1 as
		/// unaffordable.
		/// </summary>
		public class UpgradeLevelUpCost {
			public CocInt Cost1;
		}
	}
}
