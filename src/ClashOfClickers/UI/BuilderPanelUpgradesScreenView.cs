/*
 * Builds and refreshes the list of upgrade rows and configures the upgrade detail panel.
 * `InstantiateUpgradeRowPrefabs` creates one row per upgrade resource under a shared root. Each
 * row gets its upgrade icon and five perk icons, found by casting each perk's type to an index
 * into the sprite list. Perks are stored in one flat sequence where upgrade i owns entries `i *
 * NumPerksPerUpgrade` through `i * NumPerksPerUpgrade + 4`. `UpdateUpgradesRows` shows only
 * upgrades the user has discovered, and the row list's index doubles as the upgrade index
 * everywhere.
 */
using System;
using System.Collections.Generic;
using static ClashOfClickers.Documents.User;
using ClashOfClickers.Managers;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ClashOfClickers.UI
{
	public class BuilderPanelUpgradesScreenView : ScreenView
	{
		[SerializeField] private ControlInput _closeButtonControlInput;
		[SerializeField] private UpgradeRowControl _upgradeRowPrefab;
		[SerializeField] private Transform _rootForUpgradeRows;
		/// <summary>
		/// Indexed by upgrade index, so it needs at least `NumberUpgradeResources` entries.
		/// </summary>
		[SerializeField] private List<Sprite> _upgradeIconsSprites;
		/// <summary>
		/// Indexed by perk type cast to int, so it needs one sprite per perk type value.
		/// </summary>
		[SerializeField] private List<Sprite> _upgradePerksIconsSprites;
		[SerializeField] private UpgradePanelControl _upgradePanel;
		[SerializeField] private ScrollRect _upgradePanelScrollRect;

		/// <summary>
		/// Null until `InstantiateUpgradeRowPrefabs` runs; the methods below that index it depend
		/// on that call having happened.
		/// </summary>
		private List<UpgradeRowControl> _upgradeRowsList;
		public List<UpgradeRowControl> UpgradeRowsList {
			get { return _upgradeRowsList; }
		}

		public ControlInput CloseButtonControlInput {
			get { return _closeButtonControlInput; }
		}

		public void Init() {
			_upgradePanel.gameObject.SetActive(false);
		}

		/// <summary>
		/// Starts a new list on every call, so a second call adds rows without removing the earlier
		/// ones.
		/// </summary>
		public void InstantiateUpgradeRowPrefabs(Action<int> onBuyButtonClickAction, Action<int> onInfoButtonClickAction) {
			_upgradeRowsList = new List<UpgradeRowControl>();
			for (int i = 0; i < GlobalConstants.NumberUpgradeResources; i++) {
				// The array always has five entries. For example, if `NumPerksPerUpgrade` is 5,
				// upgrade 2 reads perks 10 to 14.
				Sprite[] perksSprites = new Sprite[5] {
					_upgradePerksIconsSprites[(int)Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.GetUpgradePerks(i * GlobalConstants.NumPerksPerUpgrade).PerkType],
					_upgradePerksIconsSprites[(int)Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.GetUpgradePerks((i * GlobalConstants.NumPerksPerUpgrade) + 1).PerkType],
					_upgradePerksIconsSprites[(int)Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.GetUpgradePerks((i * GlobalConstants.NumPerksPerUpgrade) + 2).PerkType],
					_upgradePerksIconsSprites[(int)Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.GetUpgradePerks((i * GlobalConstants.NumPerksPerUpgrade) + 3).PerkType],
					_upgradePerksIconsSprites[(int)Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.GetUpgradePerks((i * GlobalConstants.NumPerksPerUpgrade) + 4).PerkType]};
				UpgradeRowControl upgradeRow = Instantiate(_upgradeRowPrefab);
				// Passing false keeps the prefab's local layout values instead of keeping its
				// world position.
				upgradeRow.transform.SetParent(_rootForUpgradeRows, false);
				upgradeRow.ConfigUpgradeRow(i, _upgradeIconsSprites[i], perksSprites, onBuyButtonClickAction, onInfoButtonClickAction, _upgradePanelScrollRect);
				_upgradeRowsList.Add(upgradeRow);
			}
		}

		/// <summary>
		/// Reads the user's upgrade data at the same index as each row, so that list must have at
		/// least as many entries as there are rows.
		/// </summary>
		public void UpdateUpgradesRows() {
			for (int i = 0; i < _upgradeRowsList.Count; i++) {
				DataSingleUpgradeResources userUpgraderesources = Singleton<UserManager>.Instance.UpgradeResources.DataUpgradeResourcesList[i];
				// A null entry leaves its row exactly as it was.
				if (userUpgraderesources != null) {
					if (userUpgraderesources.Discovered) {
                        _upgradeRowsList[i].gameObject.SetActive(true);
                        _upgradeRowsList[i].UpdateDynamicInfo(userUpgraderesources);
                    } else {
                        _upgradeRowsList[i].gameObject.SetActive(false);
                    }
				}
			}
		}

		/// <summary>
		/// Builds the perk icons the same way as `InstantiateUpgradeRowPrefabs` for the one chosen
		/// upgrade.
		/// </summary>
		public void OpenAndConfigureUpgradePanel(int upgradeIndex) {
			_upgradePanel.gameObject.SetActive(true);
			_upgradePanel.OpenPanel();
			Sprite[] perksSprites = new Sprite[5] {
				_upgradePerksIconsSprites[(int)Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.GetUpgradePerks(upgradeIndex * GlobalConstants.NumPerksPerUpgrade).PerkType],
				_upgradePerksIconsSprites[(int)Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.GetUpgradePerks((upgradeIndex * GlobalConstants.NumPerksPerUpgrade) + 1).PerkType],
				_upgradePerksIconsSprites[(int)Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.GetUpgradePerks((upgradeIndex * GlobalConstants.NumPerksPerUpgrade) + 2).PerkType],
				_upgradePerksIconsSprites[(int)Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.GetUpgradePerks((upgradeIndex * GlobalConstants.NumPerksPerUpgrade) + 3).PerkType],
				_upgradePerksIconsSprites[(int)Singleton<ClashOfClickers.Managers.EconomyManager>.Instance.GetUpgradePerks((upgradeIndex * GlobalConstants.NumPerksPerUpgrade) + 4).PerkType]};

			// Passes the perk icons to the panel as a new list.
			_upgradePanel.ConfigurePanel(upgradeIndex, _upgradeIconsSprites[upgradeIndex], new List<Sprite>(perksSprites));
		}

		public void CloseUpgradePanel() {
			_upgradePanel.ClosePanel();
		}

		/// <summary>
		/// Both methods below trust `upgradeIndex` to be a valid row position.
		/// </summary>
		public void ActivateNotification(int upgradeIndex, bool activate) {
			_upgradeRowsList[upgradeIndex].ActivateNotification(activate);
		}

		public void RunUpgradeBuySuccessFX(int upgradeIndex){
			_upgradeRowsList[upgradeIndex].RunBuySuccessFX();
		}
	}
}
