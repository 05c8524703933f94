/*
 * Keeps the player's saved state in one User object and exposes it to the rest of the game through
 * a singleton manager, with most properties reading or writing that object directly. Init loads
 * the encrypted JSON save from PlayerPrefs, or builds a default user, and pads the tutorial flags.
 * InitPostDocumentLoad later pads the upgrade, gacha and meta-skill lists against counts from
 * EconomyManager, so it must run after the economy data is ready. Mutators for units, resources,
 * stages, heroes and inventory change the in-memory User, and for currencies and items they report
 * the change to AnalyticsManager. Only initialisation and UserSettingsNotifications save by
 * themselves; other changes persist when a caller runs SavePlayerData.
 */
namespace ClashOfClickers.Managers
{
	using ClashOfClickers.Documents;
	using TaldeNor.DesignPatterns;
	using TaldeNor.Utils;
	using PlayerPrefs = UnityEngine.PlayerPrefs;
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using PluginsTemplate.Managers;
    
	/// <summary>
	/// Almost every member dereferences _userData, so it throws NullReferenceException if used
	/// before Init has loaded or created a user. FirstStarterPackEventSet's getter is the only
	/// user-data accessor that guards against that.
	/// </summary>
	public class UserManager : Singleton<UserManager>
	{
		#region Consts
		/// <summary>
		/// Key given to StringEncryption.Encrypt in SavePlayerData and to StringEncryption.Decrypt
		/// in LoadPlayerData; both sides use this one constant.
		/// </summary>
		private const string PlayerPrefsKey = "<PLAYER_PREFS_ENCRYPTION_KEY>";
		/// <summary>
		/// PlayerPrefs key under which the encrypted, serialized User is stored as a single string.
		/// </summary>
		private const string PlayerPrefsUserData = "ud";
		#endregion

		#region Enums
		/// <summary>
		/// Has seven members; the default AllowBuilderMenu array also has seven entries.
		/// </summary>
		public enum BuilderButtonType
		{
		Prestige,
		Upgrades,
		Ship,
		Heroes,
		Shop,
		Fight,
		DownBar
		}

		public enum LifePotionType
		{
			SMALL,
			MEDIUM
		}
		#endregion
		#region Vars
		/// <summary>
		/// The User object behind almost every property. LoadPlayerData replaces it wholesale, and
		/// SavePlayerData also replaces it with a default user when it is null or its SoftLaunch
		/// flag is false.
		/// </summary>
		User _userData;
		/// <summary>
		/// Set true only at the end of InitPostDocumentLoad, after all of its padding checks have
		/// run.
		/// </summary>
		bool _initPostDocumentLoadDone = false;
		#endregion

		#region User data member functions.
		/// <summary>
		/// The setter is private; the unit methods change this value through SetStrength and
		/// IncreaseStrength, which clamp it at zero.
		/// </summary>
		public int Strength
		{
			get { return _userData.Strength; }
			private set { _userData.Strength = value; }
		}

		public int Stage
		{
			get { return _userData.Stage; }
			private set { _userData.Stage = value;}
		}

		public int StageTries
		{
			get { return _userData.StageTries; }
			private set { _userData.StageTries = value; }
		}

		/// <summary>
		/// Read-only here; it changes through ModifyResource1 and ResetResource1.
		/// </summary>
		public CocInt Resource1
		{
			get { return _userData.Resource1; }
		}

		public CocInt Resource2
		{
			get { return _userData.Resource2; }
		}

		public CocInt Resource3Hard
		{
			get { return _userData.Resource3Hard; }
		}

		public int NumPrestigeDone
		{
			get { return _userData.NumPrestigeDone; }
			set { _userData.NumPrestigeDone = value; }
		}
		public CocInt PrestigePoints
		{
			get { return _userData.PrestigePoints; }
		}
		public CocInt LifetimePrestigePoints
		{
			get { return _userData.LifetimePrestigePoints; }
		}

		public CocInt Resource2Total
		{
			get { return _userData.Resource2Total; }
		}
		public CocInt PreviousResource2Total
		{
			get { return _userData.PreviousResource2Total; }
		}

		public CocInt BackPrestigeResource1
		{
			get { return _userData.BackPrestigeResource1; }
		}

		public CocInt BackPrestigeResource2
		{
			get { return _userData.BackPrestigeResource2; }
		}

		/// <summary>
		/// The records live in _userData.Status and are raised by ModifyBackPrestigeResource1,
		/// ModifyBackPrestigeResource2, IncreaseStage and SetStage. None of the reset methods
		/// lowers them.
		/// </summary>
		public CocInt RecordPrestigeResource1
		{
			get { return _userData.Status.RecordPrestigeResource1; }
		}

		public CocInt RecordPrestigeResource2
		{
			get { return _userData.Status.RecordPrestigeResource2; }
		}

		public int RecordStage
		{
			get { return _userData.Status.RecordStage; }
		}

		/// <summary>
		/// The three counts change through IncreaseUnit, SetUnit and ResetUnits, and each of these
		/// keeps them at zero or above.
		/// </summary>
		public int UnitAAmount
		{
			get { return _userData.UnitAAmount; }
			private set { _userData.UnitAAmount = value; }
		}

		public int UnitBAmount
		{
			get { return _userData.UnitBAmount; }
			private set { _userData.UnitBAmount = value; }
		}

		public int UnitCAmount
		{
			get { return _userData.UnitCAmount; }
			private set { _userData.UnitCAmount = value; }
		}

		public float UnitAWeight
		{
			get { return _userData.UnitAWeight; }
			private set { _userData.UnitAWeight = value; }
		}

		public float UnitBWeight
		{
			get { return _userData.UnitBWeight; }
			private set { _userData.UnitBWeight = value; }
		}

		public float UnitCWeight
		{
			get { return _userData.UnitCWeight; }
			private set { _userData.UnitCWeight = value; }
		}

		/// <summary>
		/// Sum of the three stored counts, computed on each read and not stored.
		/// </summary>
		public int TotalUnits
		{
			get { return _userData.UnitAAmount + _userData.UnitBAmount + _userData.UnitCAmount; }
		}

		/// <summary>
		/// Built up by ModifyTotalUnitsWeight, floored at zero there, and cleared by ResetUnits.
		/// </summary>
		public float TotalUnitsWeight 
		{
			get { return _userData.TotalUnitsWeight; }
			private set { _userData.TotalUnitsWeight = value; }
		}

		public User.DataBuilding UnitsBuilding
		{
			get { return _userData.UnitsBuilding; }
			set { _userData.UnitsBuilding = value; }
		}

		public User.DataShip Ship
		{
			get { return _userData.Ship; }
			set { _userData.Ship = value; }
		}

		public User.DataUpgradeResources UpgradeResources
		{
			get { return _userData.UpgradeResources; }
			set { _userData.UpgradeResources = value; }
		}

		public DateTime InstallDate
		{
			get { return _userData.InstallDate; }
		}

		public DateTime LastBuilderSessionDate
		{
			get { return _userData.LastBuilderSessionDate; }
			set { _userData.LastBuilderSessionDate = value; }
		}

		/// <summary>
		/// Unlike the other setters, this one writes the save at once through SavePlayerData. That
		/// call still does nothing while ActiveSave is false.
		/// </summary>
		public bool UserSettingsNotifications
		{
			get { return _userData.Settings.Notifications; }
			set { 
				_userData.Settings.Notifications = value; 
				SavePlayerData();
			}
		}

		public User.TutorialState CurrentTutorial
		{
			get { return _userData.CurrentTutorial; }
			set { _userData.CurrentTutorial = value; }
		}
		
		public User.TutorialProgressClass TutorialProgress 
		{ 
			get { return _userData.TutorialProgress; }
		}


		public bool GiveReward
		{
			get { return _userData.GiveReward; }
			set { _userData.GiveReward = value; }
		}

		public bool PendingLevelUpPopup
		{
			get { return _userData.PendingLevelUpPopup; }
			set { _userData.PendingLevelUpPopup = value; }
		}
		
		public double MinutesOffline
		{
			get { return _userData.MinutesOffline; }
			set { _userData.MinutesOffline = value; }
		}

		/// <summary>
		/// Held on the manager, not in _userData, so it is not part of the serialized save. It
		/// starts from its default on each run unless a caller assigns it.
		/// </summary>
		bool[] _allowBuildings;

		/// <summary>
		/// Created lazily on first read with three true entries. If a caller assigns null, the next
		/// read rebuilds that default.
		/// </summary>
		public bool[] AllowBuildings
		{
			get
			{
				if(_allowBuildings == null)
				{
					_allowBuildings  = new bool[] {true, true, true};
				}
				return _allowBuildings;
			}
			set{ _allowBuildings = value; }
		}

		
		bool[] _allowBuilderMenu;

		/// <summary>
		/// Same lazy pattern, with seven true entries.
		/// </summary>
		public bool[] AllowBuilderMenu
		{
			get
			{
				if(_allowBuilderMenu == null)
				{
					_allowBuilderMenu  = new bool[] {true, true, true, true, true, true, true};
				}
				return _allowBuilderMenu;
			}
			set{ _allowBuilderMenu = value; }
		}
		
		bool[] _notificationUpgradeMenu;
		/// <summary>
		/// Backed by _notificationUpgradeMenu and created lazily with five entries, all false. Like
		/// the arrays above, it is not saved.
		/// </summary>
		public bool[] NotificationBuilderMenu
		{
			get
			{
				if(_notificationUpgradeMenu == null)
				{
					_notificationUpgradeMenu = new bool[5];
				}
				return _notificationUpgradeMenu;
			}
			set{ _notificationUpgradeMenu = value; }
		}
		public int UnitLevel {
			get { return _userData.UnitLevel; }
		}

		public int TotalBattles
		{
			get { return _userData.TotalBattles; }
			set { _userData.TotalBattles = value;}
		}
		
		public List<User.TemporalOffering> TemporalOfferings
		{
			get { return _userData.TemporalOfferings; }
			set { _userData.TemporalOfferings = value; }
		}
		
		public List<int> PendingInstantOfferings
		{
			get { return _userData.PendingInstantOfferings; }
			set { _userData.PendingInstantOfferings = value; }
		}
		
		public List<int> PendingTemporalOfferings
		{
			get { return _userData.PendingTemporalOfferings; }
			set { _userData.PendingTemporalOfferings = value; }
		}

		/// <summary>
		/// The id that the next AddHero call will assign; that method advances it by one per hero.
		/// </summary>
		public int HeroIdCounter
		{
			get { return _userData.HeroIdCounter; }
		}

		public int IdunApples
		{
			get { return _userData.IdunApples; }
		}

		public int LifePotionS
		{
			get { return _userData.LifePotionS; }
		}

		public int LifePotionM
		{
			get { return _userData.LifePotionM; }
		}
	    
		/// <summary>
		/// Lets other code check whether InitPostDocumentLoad has finished padding the lists.
		/// </summary>
		public bool InitPostDocumentLoadDone
		{
			get { return _initPostDocumentLoadDone; }
		}
		
		public DateTime IdunApplesTime
		{
			get { return _userData.IdunApplesTime; }
			set { _userData.IdunApplesTime = value; }
		}
		
		public int[] IdsDeckPlayerHeroes
		{
			get { return _userData.IndsDeckPlayerHeroes; }
			set { _userData.IndsDeckPlayerHeroes = value; }
		}
	    
		public DateTime StarterPackNextEvent
		{
			get { return _userData.StarterPackNextEvent; }
			set { _userData.StarterPackNextEvent = value; }
		}

		public DateTime StarterPackNextPopup
		{
			get { return _userData.StarterPackNextPopUp; }
			set { _userData.StarterPackNextPopUp = value; }
		}

		/// <summary>
		/// The getter returns false while no user is loaded instead of throwing; the setter has no
		/// such guard.
		/// </summary>
		public bool FirstStarterPackEventSet
		{
			get { return _userData != null && _userData.FirstStarterPackEventDateSet; }
			set { _userData.FirstStarterPackEventDateSet = value; }
		}

		public DateTime[] GemsExtraGemsNextEvent
		{
			get { return _userData.GemsExtraGemsNextEvent; }
			set { _userData.GemsExtraGemsNextEvent = value; }
		}

		public bool[] GemsExtraGemsFisrtEventDateSet
		{
			get { return _userData.GemsExtraGemsFirstEventDateSet; }
			set { _userData.GemsExtraGemsFirstEventDateSet = value; }
		}
		
		public DateTime[] ItemsExtraItemsNextEvent
		{
			get { return _userData.ItemsExtraItemsNextEvent; }
			set { _userData.ItemsExtraItemsNextEvent = value; }
		}

		public bool[] ItemsExtraItemsFisrtEventDateSet
		{
			get { return _userData.ItemsExtraItemsFirstEventDateSet; }
			set { _userData.ItemsExtraItemsFirstEventDateSet = value; }
		}
		
		public List<int> MetaSkillState
		{
			get { return _userData.MetaSkillState; }
		}

		public bool SoundOn
		{
			get { return _userData.SoundOn; }
			set { _userData.SoundOn = value; }
		}
		
		public bool MusicOn
		{
			get { return _userData.MusicOn; }
			set { _userData.MusicOn = value; }
		}
		
		public bool NotificationOn
		{
			get { return _userData.NotificationOn; }
			set { _userData.NotificationOn = value; }
		}

		public Languages Language
		{
			get { return _userData.Language; }
			set { _userData.Language = value; }
		}

		/// <summary>
		/// Gate for SavePlayerData. Awake sets it true, and LoadPlayerData sets it false when the
		/// stored save could not be read. While it is false, only a forced save writes.
		/// </summary>
		public bool ActiveSave
		{
			get;
			set;
		}

		public bool HasStarterPack
		{
			get { return _userData.HasStarterPack;}
			set { _userData.HasStarterPack = value;}
		}
		
		public long NumberTaps
		{
			get { return _userData.NumberTaps; }
			set { _userData.NumberTaps = value; }
		}

		public int NumberCrows
		{
			get { return _userData.NumberCrows; }
			set { _userData.NumberCrows = value; }
		}

		public int Totem
		{
			get { return _userData.Totem; }
			set { _userData.Totem = value; }
		}

		public DateTime FirstPlayDate
		{
			get { return _userData.FirstPlayDate;}
			set { _userData.FirstPlayDate = value;}
		}

		public DateTime PopUpRateLastShown
		{
			get { return _userData.PopUpRateLastShown;}
			set { _userData.PopUpRateLastShown = value;}
		}

		public int CurrentNumSessionsFirstDay
		{
			get { return _userData.CurrentNumSessionsFirstDay; }
			set { _userData.CurrentNumSessionsFirstDay = value; }
		}

		public bool RatePostponed
		{
			get { return _userData.RatePostponed; }
			set { _userData.RatePostponed = value; }
		}

		public bool RateCompleted
		{
			get { return _userData.RateCompleted; }
			set { _userData.RateCompleted = value; }
		}
		
		public int NumberTimesPopUpRateShown
		{
			get { return _userData.NumberTimesPopUpRateShown; }
			set { _userData.NumberTimesPopUpRateShown = value; }
		}

		public int LastAddedHeroId
		{
			get { return _userData.LastAddedHeroId; }
		}


		public int LastUpgradedHeroId
		{
			get { return _userData.LastUpgradedHeroId; }
			set { _userData.LastUpgradedHeroId = value; }
		}

		#endregion
		#region MonoBehavior functions.
		/// <summary>
		/// Saving is enabled here, before Init, so the first LoadPlayerData can store a default
		/// user.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			ActiveSave = true;
		}
		void Start()
		{
		}
		#endregion

		#region Init functions.
		/// <summary>
		/// Must run before any user-data member is used. After loading, CompletedFreeTutorials gets
		/// one false flag for each member of User.FreeTutorials it lacks: 3 stored flags and 5 enum
		/// members add two. Existing flags are kept, and the padded user is then saved.
		/// </summary>
		public void Init()
		{
			LoadPlayerData();

			// Adding missing tutorial flags
			while(_userData.TutorialProgress.CompletedFreeTutorials.Count < Enum.GetValues(typeof(User.FreeTutorials)).Length)
			{
				_userData.TutorialProgress.CompletedFreeTutorials.Add(false);
			}
			SavePlayerData();
		}

		/// <summary>
		/// Needs EconomyManager to be ready, because the gacha and meta-skill checks read their
		/// counts from it. The done flag is set last, so it stays false if a check throws.
		/// </summary>
		public void InitPostDocumentLoad()
		{
			CheckUpgradesData();
			CheckGachaState();
			CheckMetaSkillState();	
			_initPostDocumentLoadDone = true;
		}

		public void InitPostManagersLoad()
		{
			CheckAllyHeroesData();
		}

		/// <summary>
		/// Appends zeroed entries until the list reaches GlobalConstants.NumberUpgradeResources,
		/// numbering the new ids from the current count. With 3 entries and a target of 5, entries
		/// with ids 3 and 4 are added. A list already at or above the target is left as it is.
		/// </summary>
		void CheckUpgradesData()
		{
			int dataId = _userData.UpgradeResources.DataUpgradeResourcesList.Count;
			while(_userData.UpgradeResources.DataUpgradeResourcesList.Count < GlobalConstants.NumberUpgradeResources)
			{
				_userData.UpgradeResources.DataUpgradeResourcesList.Add(new User.DataSingleUpgradeResources(dataId, (CocInt)0, 0, 0, false, false));
				dataId++;
			}

		}

		void CheckAllyHeroesData()
		{
		}

		/// <summary>
		/// Pads the two parallel gacha lists separately to EconomyManager's gacha count, using
		/// default DateTime values and zero shots. This lets the index-based gacha getters and
		/// setters use any index below that count. Longer lists are not trimmed.
		/// </summary>
		void CheckGachaState()
		{
			while(_userData.GachaLastUseDates.Count < TaldeNor.DesignPatterns.Singleton<EconomyManager>.Instance.GetGachasCount())
			{
				_userData.GachaLastUseDates.Add(new DateTime());
			}

			while(_userData.GachaNumShots.Count < TaldeNor.DesignPatterns.Singleton<EconomyManager>.Instance.GetGachasCount())
			{
				_userData.GachaNumShots.Add(0);
			}
		}

		/// <summary>
		/// Same padding for meta skills, with new entries starting at 0. Longer lists are kept.
		/// </summary>
		void CheckMetaSkillState()
		{
			while(_userData.MetaSkillState.Count < TaldeNor.DesignPatterns.Singleton<EconomyManager>.Instance.GetMetaSkillsCount())
			{
				_userData.MetaSkillState.Add(0);
			}

		}

		/// <summary>
		/// Returns at once while ActiveSave is false, unless forceSave is true. A null user, or one
		/// with SoftLaunch false, is replaced by a fresh default before writing, so such a state is
		/// never stored. Otherwise the User is serialized to JSON, encrypted with PlayerPrefsKey,
		/// stored under PlayerPrefsUserData and flushed by PlayerPrefs.Save. Any exception is
		/// caught and dropped, so the caller gets no signal that the write failed.
		/// </summary>
		public void SavePlayerData(bool forceSave = false)
		{
			if(!ActiveSave && !forceSave)
			{
				return;
			}
			try
			{
				if(_userData == null || !_userData.SoftLaunch)
				{
					_userData = User.GetNewDefaultUser();
				}
				PlayerPrefs.SetString(PlayerPrefsUserData, StringEncryption.Encrypt(JSON.Serialize(_userData, false, false), PlayerPrefsKey));
				PlayerPrefs.Save();
			}
			catch(Exception)
			{
			}
		}

		#endregion

		#region Hero functions.
		/// <summary>
		/// Ids come from HeroIdCounter, which is advanced before the hero is stored: with the
		/// counter at 7, the hero gets id 7 and the counter becomes 8. Every skill starts at the
		/// given rank, Hp at 1, level and experience at 0, and DeadDate and AddLifeDate at the
		/// current time. Dictionary.Add throws if the id is already a key. The id is also recorded
		/// as LastAddedHeroId and returned.
		/// </summary>
		public int AddHero(PoolManager.HeroType heroType, int rank)
		{
			User.HeroData newHero = new User.HeroData();
			newHero.Id = _userData.HeroIdCounter;
			_userData.HeroIdCounter++;
			newHero.Type = heroType;
			newHero.Rank = rank;
			for(int i = 0; i < newHero.GetNumSkills(); i++)
			{
				newHero.SetSkillLevel(i, rank);
			}
			
			newHero.ExperiencePoints = (CocInt)0;
			newHero.Hp = 1f;
			newHero.DeadDate = TimeUtil.Instance.Now();
			newHero.AddLifeDate = TimeUtil.Instance.Now();
			newHero.Level = 0;

			newHero.NumBattlesBeforeDead = 0;

			_userData.AllyHeroes.Add(newHero.Id, newHero);

			_userData.LastAddedHeroId = newHero.Id;

			return newHero.Id;
		}

		/// <summary>
		/// Uses Dictionary.Remove, so an unknown id is ignored.
		/// </summary>
		public void RemoveHero(int heroId)
		{
			_userData.AllyHeroes.Remove(heroId);
		}

		/// <summary>
		/// Returns the Dictionary's struct enumerator directly. Adding or removing heroes while it
		/// is in use makes its next MoveNext throw InvalidOperationException.
		/// </summary>
		public Dictionary<int, User.HeroData>.Enumerator GetAllyHeroDataEnumerator()
		{
			return _userData.AllyHeroes.GetEnumerator();
		}

		/// <summary>
		/// Returns null, not an exception, for an unknown id.
		/// </summary>
		public User.HeroData GetAllyHeroDataById(int heroId)
		{
			User.HeroData retrievedHero;
			if(_userData.AllyHeroes.TryGetValue(heroId, out retrievedHero))
			{
				return retrievedHero;
			}
			return null;
		}

		public int GetAllyHeroDataCount()
		{
			return _userData.AllyHeroes.Count;
		}

		/// <summary>
		/// Uses the dictionary indexer, so an unknown id throws KeyNotFoundException. DeadDate is
		/// stamped only when IsAlive is true and the new value is zero or below, and the stamp
		/// happens before Hp is written.
		/// </summary>
		public void SetAllyHeroHp(int heroId, float value)
		{
			if(_userData.AllyHeroes[heroId].IsAlive && value <= 0)
			{
				_userData.AllyHeroes[heroId].DeadDate = TimeUtil.Instance.Now();
			}
			_userData.AllyHeroes[heroId].Hp = value;
		}

		/// <summary>
		/// The index must be below the length padded by CheckGachaState; indices at or past the end
		/// of the list fail. The same holds for the other three gacha accessors.
		/// </summary>
		public DateTime GetGachaLastUse(int gachaIndex)
		{
			return _userData.GachaLastUseDates[gachaIndex];
		}
		public void SetGachaLastUse(int gachaIndex, DateTime lastUseDate)
		{
			_userData.GachaLastUseDates[gachaIndex] = lastUseDate;
		}
		
		public int GetGachaNumShots(int gachaIndex)
		{
			return _userData.GachaNumShots[gachaIndex];
		}

		public void SetGachaNumShots(int gachaIndex, int numShots)
		{
			_userData.GachaNumShots[gachaIndex] = numShots;
		}

		#endregion
		#region Units functions
		/// <summary>
		/// Returns the current level of the one UnitsBuilding, or -1 when no building data exists.
		/// </summary>
		public int GetBuildingLevel(Fighter.FighterArquetype type)
		{
			if(_userData.UnitsBuilding != null)
			{
				return _userData.UnitsBuilding.CurrentLevel;
			}else{
				return -1;
			}
		}

		/// <summary>
		/// A cyclic relation: A over C, B over A, and C over B. It is not symmetric, so (A, C)
		/// gives true and (C, A) gives false. Any type paired with itself gives false.
		/// </summary>
		public bool ArquetypeAffinity(GameBuilderManager.BuildingType arq1, GameBuilderManager.BuildingType arq2)
		{
			if (
				(arq1 == GameBuilderManager.BuildingType.A && arq2 == GameBuilderManager.BuildingType.C) ||
				(arq1 == GameBuilderManager.BuildingType.B && arq2 == GameBuilderManager.BuildingType.A) ||
				(arq1 == GameBuilderManager.BuildingType.C && arq2 == GameBuilderManager.BuildingType.B)
				)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same cycle for fighter archetypes.
		/// </summary>
		public bool ArquetypeAffinity(Fighter.FighterArquetype arq1, Fighter.FighterArquetype arq2)
		{
			if (
				(arq1 == Fighter.FighterArquetype.A && arq2 == Fighter.FighterArquetype.C) ||
				(arq1 == Fighter.FighterArquetype.B && arq2 == Fighter.FighterArquetype.A) ||
				(arq1 == Fighter.FighterArquetype.C && arq2 == Fighter.FighterArquetype.B)
				)
			{
				return true;
			}
			return false;
		}

		public bool HasUnits()
		{
			return (UnitAAmount > 0 || UnitBAmount > 0 || UnitCAmount > 0);
		}

		/// <summary>
		/// Clears all three unit counts, Strength and TotalUnitsWeight. The per-type weights
		/// UnitAWeight, UnitBWeight and UnitCWeight are left as they are.
		/// </summary>
		public void ResetUnits()
		{
			UnitAAmount = 0;
			UnitBAmount = 0;
			UnitCAmount = 0;
			Strength = 0;
			TotalUnitsWeight = 0f;
		}

		/// <summary>
		/// First adds strengthInc to Strength and clamps it at zero, then adds amount to the count
		/// for the given type, also clamped at zero. A count of 3 with an amount of -5 ends at 0,
		/// not -2. Any other building type changes only Strength. The writes go through
		/// Singleton&lt;UserManager&gt;.Instance rather than this.
		/// </summary>
		public void IncreaseUnit(GameBuilderManager.BuildingType buildingType, int amount, int strengthInc)
		{
			Singleton<UserManager>.Instance.IncreaseStrength(strengthInc);
			switch(buildingType)
			{
				case GameBuilderManager.BuildingType.A:
					Singleton<UserManager>.Instance.UnitAAmount += amount;
					if(Singleton<UserManager>.Instance.UnitAAmount < 0)
					{
						Singleton<UserManager>.Instance.UnitAAmount = 0;
					}
					break;
				
				case GameBuilderManager.BuildingType.B:
					Singleton<UserManager>.Instance.UnitBAmount += amount;
					if(Singleton<UserManager>.Instance.UnitBAmount < 0)
					{
						Singleton<UserManager>.Instance.UnitBAmount = 0;
					}
					break;
					
				case GameBuilderManager.BuildingType.C:
					Singleton<UserManager>.Instance.UnitCAmount += amount;
					if(Singleton<UserManager>.Instance.UnitCAmount < 0)
					{
						Singleton<UserManager>.Instance.UnitCAmount = 0;
					}
					break;
					
				default:
					break;
					
			}
		}

		/// <summary>
		/// Same as IncreaseUnit, but it assigns instead of adding: Strength becomes strengthInc and
		/// the chosen count becomes amount, each floored at zero.
		/// </summary>
		public void SetUnit(GameBuilderManager.BuildingType buildingType, int amount, int strengthInc)
		{
			Singleton<UserManager>.Instance.SetStrength(strengthInc);
			switch(buildingType)
			{
				case GameBuilderManager.BuildingType.A:
					Singleton<UserManager>.Instance.UnitAAmount = amount;
					if(Singleton<UserManager>.Instance.UnitAAmount < 0)
					{
						Singleton<UserManager>.Instance.UnitAAmount = 0;
					}
					break;
				
				case GameBuilderManager.BuildingType.B:
					Singleton<UserManager>.Instance.UnitBAmount = amount;
					if(Singleton<UserManager>.Instance.UnitBAmount < 0)
					{
						Singleton<UserManager>.Instance.UnitBAmount = 0;
					}
					break;
					
				case GameBuilderManager.BuildingType.C:
					Singleton<UserManager>.Instance.UnitCAmount = amount;
					if(Singleton<UserManager>.Instance.UnitCAmount < 0)
					{
						Singleton<UserManager>.Instance.UnitCAmount = 0;
					}
					break;
					
				default:
					break;
					
			}
		}
		
		public void SetUnitAWeight(float weight)
		{
			Singleton<UserManager>.Instance.UnitAWeight = weight;
		}
		
		public void SetUnitBWeight(float weight)
		{
			Singleton<UserManager>.Instance.UnitBWeight = weight;
		}
		
		public void SetUnitCWeight(float weight)
		{
			Singleton<UserManager>.Instance.UnitCWeight = weight;
		}

		/// <summary>
		/// Adds unitsAmount times weight and then floors the total at zero; a negative unitsAmount
		/// removes units. With a total of 5, -4 units at weight 1.5 give -1, which is stored as 0.
		/// </summary>
		public void ModifyTotalUnitsWeight(int unitsAmount, float weight)
		{
			Singleton<UserManager>.Instance.TotalUnitsWeight += unitsAmount * weight;
			if(Singleton<UserManager>.Instance.TotalUnitsWeight < 0)
			{
				Singleton<UserManager>.Instance.TotalUnitsWeight = 0;
			}
		}
		#endregion
		#region Resources functions
		/// <summary>
		/// Adds with CocInt's + operator; nothing here clamps the result.
		/// </summary>
		public void ModifyResource1(CocInt resource)
		{
			this._userData.Resource1 += resource;
		}

		public void ResetResource1()
		{
			this._userData.Resource1 = (CocInt)0;
		}

		/// <summary>
		/// The analytics event is sent only when a source is given. Its gain flag is !IsNegative,
		/// so a zero change is reported as a gain.
		/// </summary>
		public void ModifyResource2(CocInt resource, string source = null)
		{
			this._userData.Resource2 += resource;
			if(source != null)
			{
				AnalyticsManager.Instance.SendEventBalanceCurrency(!resource.IsNegative,source, "C2", resource.ToString(), this._userData.Resource2.ToString());
			}
		}
		
		public void ResetResource2()
		{
			this._userData.Resource2 = (CocInt)0;
		}
		
		/// <summary>
		/// Unlike ModifyResource2, this sends the analytics event on every call, even when source
		/// is null.
		/// </summary>
		public void ModifyResource3Hard(CocInt resource, string source = null)
		{
			this._userData.Resource3Hard += resource;
			AnalyticsManager.Instance.SendEventBalanceCurrency(!resource.IsNegative,source, "HC", resource.ToString(), this._userData.Resource3Hard.ToString());
		}

		public void ModifyPrestigePoints(CocInt resource)
		{
			this._userData.PrestigePoints += resource;
		}

		public void ModifyLifetimePrestigePoints(CocInt resource)
		{
			this._userData.LifetimePrestigePoints += resource;
		}

		public void ModifyResource2Total(CocInt resource)
		{
			this._userData.Resource2Total += resource;
		}
		
		public void SetPreviousResource2Total(CocInt resource)
		{
			this._userData.PreviousResource2Total = resource;
		}
		
		/// <summary>
		/// Also raises Status.RecordPrestigeResource1 when the new value beats it. With a record of
		/// 100 and a value of 90, adding 20 gives 110, and the record becomes 110.
		/// </summary>
		public void ModifyBackPrestigeResource1(CocInt resource)
		{
			this._userData.BackPrestigeResource1 += resource;
			if(this._userData.BackPrestigeResource1 > this._userData.Status.RecordPrestigeResource1)
			{
				this._userData.Status.RecordPrestigeResource1 = this._userData.BackPrestigeResource1;
			}
		}

		public void ResetBackPrestigeResource1()
		{
			this._userData.BackPrestigeResource1 = (CocInt)0;
		}

		/// <summary>
		/// Same record rule, applied to the second resource and RecordPrestigeResource2.
		/// </summary>
		public void ModifyBackPrestigeResource2(CocInt resource)
		{
			this._userData.BackPrestigeResource2 += resource;
			if(this._userData.BackPrestigeResource2 > this._userData.Status.RecordPrestigeResource2)
			{
				this._userData.Status.RecordPrestigeResource2 = this._userData.BackPrestigeResource2;
			}
		}
		
		public void ResetBackPrestigeResource2()
		{
			this._userData.BackPrestigeResource2 = (CocInt)0;
		}

		/// <summary>
		/// Moving to the next stage clears StageTries and keeps RecordStage at the highest stage
		/// reached.
		/// </summary>
		public void IncreaseStage()
		{
			Stage++;
			StageTries = 0;
			if(Stage > _userData.Status.RecordStage)
			{
				_userData.Status.RecordStage = Stage;
			}
		}

		/// <summary>
		/// Setting a lower stage leaves RecordStage unchanged; only a higher stage raises it.
		/// StageTries is cleared either way.
		/// </summary>
		public void SetStage(int newStage)
		{
			Stage = newStage;
			StageTries = 0;
			if(Stage > _userData.Status.RecordStage)
			{
				_userData.Status.RecordStage = Stage;
			}
		}
		
		public void IncreaseStageTries()
		{
			StageTries++;
		}

		/// <summary>
		/// Recomputes all three per-type weights from the current enemy mix; CalculateUnitWeight
		/// does the work for each type.
		/// </summary>
		public void CalculateUnitsWeight()
		{
			SetUnitAWeight(CalculateUnitWeight(GameBuilderManager.BuildingType.A));
			SetUnitBWeight(CalculateUnitWeight(GameBuilderManager.BuildingType.B));
			SetUnitCWeight(CalculateUnitWeight(GameBuilderManager.BuildingType.C));
		}
		#endregion
		#region Tutorial functions
		/// <summary>
		/// Moves to the enum member whose numeric value is one higher, so the numeric order of
		/// User.TutorialState values sets the tutorial sequence.
		/// </summary>
		public void GoToNextTutorial()
		{
			_userData.CurrentTutorial = (User.TutorialState)((int)(_userData.CurrentTutorial) + 1);
		}
		#endregion
		#region Special Menu Stuff

		/// <summary>
		/// Counts the entries whose Level is above 0: levels 0, 2 and 1 give 2.
		/// </summary>
		public int GetNumberOfBoughtUpgrades()
		{
			int numUpgradesBought = 0;
			foreach(User.DataSingleUpgradeResources data in _userData.UpgradeResources.DataUpgradeResourcesList)
			{
				if(data.Level > 0)
				{
					numUpgradesBought++;
				}
			}
			return numUpgradesBought;
		}

		/// <summary>
		/// Sums PerksLevel over all entries instead of counting them: perk levels 1, 0 and 3 give
		/// 4.
		/// </summary>
		public int GetNumberOfBoughtPerks()
		{
			int numPerksBought = 0;
			foreach(User.DataSingleUpgradeResources data in _userData.UpgradeResources.DataUpgradeResourcesList)
			{
				numPerksBought += data.PerksLevel;
			}
			return numPerksBought;
		}
		#endregion

		#region Unit Level functions
		public void ResetUnitLevel()
		{
			_userData.UnitLevel = 0;
		}
		/// <summary>
		/// Raises UnitLevel by EconomyManager.GlobalParameters.NumberEnemyLevelsForPlayerLevel on
		/// each call; ResetUnitLevel sets it back to 0.
		/// </summary>
		public void LevelUnitUp()
		{
			_userData.UnitLevel += EconomyManager.GlobalParameters.NumberEnemyLevelsForPlayerLevel;
		}
		#endregion

		/// <summary>
		/// Nothing clamps the count at zero. The gain flag here is diff &gt; 0, so a zero change
		/// counts as a loss, unlike in ModifyResource2.
		/// </summary>
		public void ModifyIdunApples(int diff, string source = null)
		{
			_userData.IdunApples += diff;
			AnalyticsManager.Instance.SendEventBalanceItems(diff > 0, source, "APPLE" , diff, _userData.IdunApples);
		}

		/// <summary>
		/// Same pattern for the potions, each with its own analytics label.
		/// </summary>
		public void ModifyLifePotionS(int diff, string source = null)
		{
			_userData.LifePotionS += diff;
			AnalyticsManager.Instance.SendEventBalanceItems(diff > 0, source, "LIFE_POTION_SMALL", diff, _userData.LifePotionS);
		}
		
		public void ModifyLifePotionM(int diff, string source = null)
		{
			_userData.LifePotionM += diff;
			AnalyticsManager.Instance.SendEventBalanceItems(diff > 0, source, "LIFE_POTION_MEDIUM", diff, _userData.LifePotionM);
		}

		public void ResetUpgradeResources()
		{
			_userData.ResetUpgradeResources();
		}

		public void ResetShip()
		{
			_userData.ResetShip();
		}

		/// <summary>
		/// Maps each item to its field in the inventory. An item without a case returns 0.
		/// </summary>
		public int GetInventoryItemCount(User.UserInventory.Items item)
		{
			switch(item)
			{
			case User.UserInventory.Items.INGOT_GOLD: return _userData.Inventory.ingotGold;
			case User.UserInventory.Items.INGOT_SILVER: return _userData.Inventory.ingotSilver;
			case User.UserInventory.Items.INGOT_BRONCE: return _userData.Inventory.ingotBronce;
			case User.UserInventory.Items.INGOT_IRON: return _userData.Inventory.ingotIron;
			case User.UserInventory.Items.INGOT_STEEL: return _userData.Inventory.ingotSteel;
			case User.UserInventory.Items.SKIN_PIG: return _userData.Inventory.skinPig;
			case User.UserInventory.Items.SKIN_WILD_PIG: return _userData.Inventory.skinWildPig;
			case User.UserInventory.Items.SKIN_GOLDEN_WILD_PIG: return _userData.Inventory.skinGoldenWildPig;
			case User.UserInventory.Items.SKIN_WOLF: return _userData.Inventory.skinWolf;
			case User.UserInventory.Items.SKIN_BEAR: return _userData.Inventory.skinBear;
			case User.UserInventory.Items.SKIN_DEER: return _userData.Inventory.skinDeer;
			case User.UserInventory.Items.BRACELET_LEATHER: return _userData.Inventory.braceletLeather;
			case User.UserInventory.Items.BRACELET_METAL: return _userData.Inventory.braceletMetal;
			case User.UserInventory.Items.BRACELET_BEJEWELLED: return _userData.Inventory.braceletBejewelled;
			case User.UserInventory.Items.RING_METAL: return _userData.Inventory.ringMetal;
			case User.UserInventory.Items.RING_BEJEWELLED: return _userData.Inventory.ringBejewelled;
			case User.UserInventory.Items.RING_GOLD: return _userData.Inventory.ringGold;
			case User.UserInventory.Items.CAPE_NORMAL: return _userData.Inventory.capeNormal;
			case User.UserInventory.Items.CAPE_SNUG: return _userData.Inventory.capeSnug;
			case User.UserInventory.Items.CAPE_FEATHERS: return _userData.Inventory.capeFeathers;
			case User.UserInventory.Items.STONE_RUNES_NORMAL: return _userData.Inventory.stoneRunesNormal;
			case User.UserInventory.Items.STONE_RUNES_MAGIC: return _userData.Inventory.stoneRunesMagic;
			case User.UserInventory.Items.STONE_RUNES_SACRED: return _userData.Inventory.stoneRunesSacred;
			case User.UserInventory.Items.STONE_RUNES_FIRE: return _userData.Inventory.stoneRunesFire;
			case User.UserInventory.Items.STONE_RUNES_ICE: return _userData.Inventory.stoneRunesIce;
			case User.UserInventory.Items.SPEAR_NORMAL: return _userData.Inventory.spearNormal;
			case User.UserInventory.Items.SPEAR_MAGIC: return _userData.Inventory.spearMagic;
			case User.UserInventory.Items.AXE_NORMAL: return _userData.Inventory.axeNormal;
			case User.UserInventory.Items.AXE_HEAVY: return _userData.Inventory.axeHeavy;
			case User.UserInventory.Items.AXE_DECORATED: return _userData.Inventory.axeDecorated;
			case User.UserInventory.Items.PLATE_FRUIT: return _userData.Inventory.plateFruit;
			case User.UserInventory.Items.PLATE_PIG: return _userData.Inventory.platePig;
			case User.UserInventory.Items.SWORD_FIRE: return _userData.Inventory.swordFire;
			case User.UserInventory.Items.CROWN_ICE: return _userData.Inventory.crownIce;
			case User.UserInventory.Items.CLOTH_RED: return _userData.Inventory.clothRed;
			case User.UserInventory.Items.CLOTH_GREEN: return _userData.Inventory.clothGreen;
			case User.UserInventory.Items.CLOTH_PURPLE: return _userData.Inventory.clothPurple;
			case User.UserInventory.Items.CLOTH_WHITE: return _userData.Inventory.clothWhite;
			case User.UserInventory.Items.CLOTH_GOLDEN: return _userData.Inventory.clothGolden;
			case User.UserInventory.Items.HELMET_PAN: return _userData.Inventory.helmetPan;
			case User.UserInventory.Items.HELMET_WOOD: return _userData.Inventory.helmetWood;
			case User.UserInventory.Items.HELMET_METAL: return _userData.Inventory.helmetMetal;
			case User.UserInventory.Items.HELMET_WINGED: return _userData.Inventory.helmetWinged;
			case User.UserInventory.Items.FEATHERS_CROW: return _userData.Inventory.feathersCrow;
			case User.UserInventory.Items.FEATHERS_EAGLE: return _userData.Inventory.feathersEagle;
			case User.UserInventory.Items.NECKLACE_LEATHER: return _userData.Inventory.necklaceLeather;
			case User.UserInventory.Items.NECKLACE_METAL: return _userData.Inventory.necklaceMetal;
			case User.UserInventory.Items.NECKLACE_GOLD: return _userData.Inventory.necklaceGold;
			case User.UserInventory.Items.MEAT_CHICKEN: return _userData.Inventory.meatChicken;
			case User.UserInventory.Items.MEAT_BONE: return _userData.Inventory.metaBone;
			case User.UserInventory.Items.BARREL_SMALL: return _userData.Inventory.barrelSmall;
			case User.UserInventory.Items.BARREL_BIG: return _userData.Inventory.barrelBig;
			case User.UserInventory.Items.LEATHER_SMALL: return _userData.Inventory.leatherSmall;
			case User.UserInventory.Items.LEATHER_BIG: return _userData.Inventory.leatherBig;
			case User.UserInventory.Items.BOOTS_SIMPLE: return _userData.Inventory.bootsSimple;
			case User.UserInventory.Items.BOOTS_GOOD: return _userData.Inventory.bootsGood;
			case User.UserInventory.Items.BOOTS_ENFORCED: return _userData.Inventory.bootsEnforced;
			case User.UserInventory.Items.INK_BLACK: return _userData.Inventory.inkBlack;
			case User.UserInventory.Items.INK_RED: return _userData.Inventory.inkRed;
			case User.UserInventory.Items.INK_PURPLE: return _userData.Inventory.inkPurple;
			case User.UserInventory.Items.CHEST_SMALL: return _userData.Inventory.chestSmall;
			case User.UserInventory.Items.CHEST_BIG: return _userData.Inventory.chestBig;
			case User.UserInventory.Items.CHEST_ARMORED: return _userData.Inventory.chestArmored;
			case User.UserInventory.Items.HORN_GLASS: return _userData.Inventory.hornGlass;
			case User.UserInventory.Items.HORN_JUG: return _userData.Inventory.hornJug;
			}
			return 0;
		}
		
		/// <summary>
		/// Uses the same mapping as GetInventoryItemCount, so both switches must list the same
		/// items. An unlisted item changes nothing, yet the analytics event is still sent with the
		/// requested diff and a balance of 0. The balance is read after the change.
		/// </summary>
		public void ModifyUserInventoryItem(User.UserInventory.Items item, int diff, string source)
		{
			switch(item)
			{
			case User.UserInventory.Items.INGOT_GOLD: _userData.Inventory.ingotGold += diff;break;
			case User.UserInventory.Items.INGOT_SILVER: _userData.Inventory.ingotSilver += diff;break;
			case User.UserInventory.Items.INGOT_BRONCE: _userData.Inventory.ingotBronce += diff;break;
			case User.UserInventory.Items.INGOT_IRON: _userData.Inventory.ingotIron += diff;break;
			case User.UserInventory.Items.INGOT_STEEL: _userData.Inventory.ingotSteel += diff;break;
			case User.UserInventory.Items.SKIN_PIG: _userData.Inventory.skinPig += diff;break;
			case User.UserInventory.Items.SKIN_WILD_PIG: _userData.Inventory.skinWildPig += diff;break;
			case User.UserInventory.Items.SKIN_GOLDEN_WILD_PIG: _userData.Inventory.skinGoldenWildPig += diff;break;
			case User.UserInventory.Items.SKIN_WOLF: _userData.Inventory.skinWolf += diff;break;
			case User.UserInventory.Items.SKIN_BEAR: _userData.Inventory.skinBear += diff;break;
			case User.UserInventory.Items.SKIN_DEER: _userData.Inventory.skinDeer += diff;break;
			case User.UserInventory.Items.BRACELET_LEATHER: _userData.Inventory.braceletLeather += diff;break;
			case User.UserInventory.Items.BRACELET_METAL: _userData.Inventory.braceletMetal += diff;break;
			case User.UserInventory.Items.BRACELET_BEJEWELLED: _userData.Inventory.braceletBejewelled += diff;break;
			case User.UserInventory.Items.RING_METAL: _userData.Inventory.ringMetal += diff;break;
			case User.UserInventory.Items.RING_BEJEWELLED: _userData.Inventory.ringBejewelled += diff;break;
			case User.UserInventory.Items.RING_GOLD: _userData.Inventory.ringGold += diff;break;
			case User.UserInventory.Items.CAPE_NORMAL: _userData.Inventory.capeNormal += diff;break;
			case User.UserInventory.Items.CAPE_SNUG: _userData.Inventory.capeSnug += diff;break;
			case User.UserInventory.Items.CAPE_FEATHERS: _userData.Inventory.capeFeathers += diff;break;
			case User.UserInventory.Items.STONE_RUNES_NORMAL: _userData.Inventory.stoneRunesNormal += diff;break;
			case User.UserInventory.Items.STONE_RUNES_MAGIC: _userData.Inventory.stoneRunesMagic += diff;break;
			case User.UserInventory.Items.STONE_RUNES_SACRED: _userData.Inventory.stoneRunesSacred += diff;break;
			case User.UserInventory.Items.STONE_RUNES_FIRE: _userData.Inventory.stoneRunesFire += diff;break;
			case User.UserInventory.Items.STONE_RUNES_ICE: _userData.Inventory.stoneRunesIce += diff;break;
			case User.UserInventory.Items.SPEAR_NORMAL: _userData.Inventory.spearNormal += diff;break;
			case User.UserInventory.Items.SPEAR_MAGIC: _userData.Inventory.spearMagic += diff;break;
			case User.UserInventory.Items.AXE_NORMAL: _userData.Inventory.axeNormal += diff;break;
			case User.UserInventory.Items.AXE_HEAVY: _userData.Inventory.axeHeavy += diff;break;
			case User.UserInventory.Items.AXE_DECORATED: _userData.Inventory.axeDecorated += diff;break;
			case User.UserInventory.Items.PLATE_FRUIT: _userData.Inventory.plateFruit += diff;break;
			case User.UserInventory.Items.PLATE_PIG: _userData.Inventory.platePig += diff;break;
			case User.UserInventory.Items.SWORD_FIRE: _userData.Inventory.swordFire += diff;break;
			case User.UserInventory.Items.CROWN_ICE: _userData.Inventory.crownIce += diff;break;
			case User.UserInventory.Items.CLOTH_RED: _userData.Inventory.clothRed += diff;break;
			case User.UserInventory.Items.CLOTH_GREEN: _userData.Inventory.clothGreen += diff;break;
			case User.UserInventory.Items.CLOTH_PURPLE: _userData.Inventory.clothPurple += diff;break;
			case User.UserInventory.Items.CLOTH_WHITE: _userData.Inventory.clothWhite += diff;break;
			case User.UserInventory.Items.CLOTH_GOLDEN: _userData.Inventory.clothGolden += diff;break;
			case User.UserInventory.Items.HELMET_PAN: _userData.Inventory.helmetPan += diff;break;
			case User.UserInventory.Items.HELMET_WOOD: _userData.Inventory.helmetWood += diff;break;
			case User.UserInventory.Items.HELMET_METAL: _userData.Inventory.helmetMetal += diff;break;
			case User.UserInventory.Items.HELMET_WINGED: _userData.Inventory.helmetWinged += diff;break;
			case User.UserInventory.Items.FEATHERS_CROW: _userData.Inventory.feathersCrow += diff;break;
			case User.UserInventory.Items.FEATHERS_EAGLE: _userData.Inventory.feathersEagle += diff;break;
			case User.UserInventory.Items.NECKLACE_LEATHER: _userData.Inventory.necklaceLeather += diff;break;
			case User.UserInventory.Items.NECKLACE_METAL: _userData.Inventory.necklaceMetal += diff;break;
			case User.UserInventory.Items.NECKLACE_GOLD: _userData.Inventory.necklaceGold += diff;break;
			case User.UserInventory.Items.MEAT_CHICKEN: _userData.Inventory.meatChicken += diff;break;
			case User.UserInventory.Items.MEAT_BONE: _userData.Inventory.metaBone += diff;break;
			case User.UserInventory.Items.BARREL_SMALL: _userData.Inventory.barrelSmall += diff;break;
			case User.UserInventory.Items.BARREL_BIG: _userData.Inventory.barrelBig += diff;break;
			case User.UserInventory.Items.LEATHER_SMALL: _userData.Inventory.leatherSmall += diff;break;
			case User.UserInventory.Items.LEATHER_BIG: _userData.Inventory.leatherBig += diff;break;
			case User.UserInventory.Items.BOOTS_SIMPLE: _userData.Inventory.bootsSimple += diff;break;
			case User.UserInventory.Items.BOOTS_GOOD: _userData.Inventory.bootsGood += diff;break;
			case User.UserInventory.Items.BOOTS_ENFORCED: _userData.Inventory.bootsEnforced += diff;break;
			case User.UserInventory.Items.INK_BLACK: _userData.Inventory.inkBlack += diff;break;
			case User.UserInventory.Items.INK_RED: _userData.Inventory.inkRed += diff;break;
			case User.UserInventory.Items.INK_PURPLE: _userData.Inventory.inkPurple += diff;break;
			case User.UserInventory.Items.CHEST_SMALL: _userData.Inventory.chestSmall += diff;break;
			case User.UserInventory.Items.CHEST_BIG: _userData.Inventory.chestBig += diff;break;
			case User.UserInventory.Items.CHEST_ARMORED: _userData.Inventory.chestArmored += diff;break;
			case User.UserInventory.Items.HORN_GLASS: _userData.Inventory.hornGlass += diff;break;
			case User.UserInventory.Items.HORN_JUG: _userData.Inventory.hornJug += diff;break;
			}
			AnalyticsManager.Instance.SendEventBalanceItems(diff > 0, source, item.ToString(), diff, GetInventoryItemCount (item));
		}

		/// <summary>
		/// The enum's numeric value is the index into RateComboSolutionTimes, so that collection
		/// needs an entry for every value used. The setter below relies on the same rule.
		/// </summary>
		public int GetRateComboSolutionTimes(User.RateComboSolution rateCombo)
		{
			return _userData.RateComboSolutionTimes[(int)rateCombo];
		}

		public void SetRateComboSolutionTimes(User.RateComboSolution rateCombo, int times)
		{
			_userData.RateComboSolutionTimes[(int)rateCombo] = times;
		}

		/// <summary>
		/// The hero must exist. For an unknown id the lookup returns null and the assignment throws
		/// NullReferenceException.
		/// </summary>
		public void SetHeroSeen(int heroId,bool seen)
		{
			GetAllyHeroDataById(heroId).Seen = seen;
		}
		/// <summary>
		/// An unknown id counts as seen, so the method returns true.
		/// </summary>
		public bool GetHeroSeen(int heroId)
		{
			if(GetAllyHeroDataById(heroId) != null)
			{
				return GetAllyHeroDataById(heroId).Seen;
			}else{
				return true;
			}
		}

		#region Private UserManager functions

		/// <summary>
		/// Loads the saved user from PlayerPrefs, decrypts it and deserializes it. A missing save,
		/// or one whose SoftLaunch flag is false, is replaced by a fresh default user that is written
		/// back at once. An unreadable save is logged and replaced in memory only; saving is turned
		/// off, so the stored copy is not written over at start.
		/// </summary>
		void LoadPlayerData()
		{
			// Stays false when nothing is stored or when the read throws; the check below then
			// builds a default user.
			bool userLoaded = false;
			try
			{
				// An absent key returns the empty default, which skips decryption and leaves
				// userLoaded false.
				string saved = PlayerPrefs.GetString(PlayerPrefsUserData, string.Empty);
				if(!string.IsNullOrEmpty(saved))
				{
					string judgedData = StringEncryption.Decrypt(saved, PlayerPrefsKey);
					_userData = JSON.Deserialize<User>(judgedData);
					userLoaded = true;
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
				ActiveSave = false;
			}
			// The short-circuit keeps _userData from being read when nothing was loaded, which
			// also covers a null _userData on a first run.
			if(!userLoaded || !_userData.SoftLaunch)
			{
				_userData = User.GetNewDefaultUser();
				SavePlayerData();
			}
		}

		/// <summary>
		/// Floors the value at zero. The &lt;= test also rewrites an exact 0 with 0, which changes
		/// nothing.
		/// </summary>
		void SetStrength(int strength)
		{
			Singleton<UserManager>.Instance.Strength = strength;
			if(Singleton<UserManager>.Instance.Strength <= 0)
			{
				Singleton<UserManager>.Instance.Strength = 0;
			}
		}

		void IncreaseStrength(int strength)
		{
			Singleton<UserManager>.Instance.Strength += strength;
			if(Singleton<UserManager>.Instance.Strength <= 0)
			{
				Singleton<UserManager>.Instance.Strength = 0;
			}
		}
		
		/// <summary>
		/// A weighted average of affinity percentages, one against each enemy type, weighted by
		/// that type's share of the enemy amounts from EconomyManager. Enemy amounts 2, 1 and 1
		/// give shares 0.5, 0.25 and 0.25; affinities 1, 0 and 0.5 then give 0.5 + 0 + 0.125 =
		/// 0.625. If all three amounts are zero, each share is 0/0, which is NaN, and so is the
		/// result.
		/// </summary>
		float CalculateUnitWeight(GameBuilderManager.BuildingType type)
		{
			float eAa = Singleton<EconomyManager>.Instance.EnemyAAmount;
			float eBa = Singleton<EconomyManager>.Instance.EnemyBAmount;
			float eCa = Singleton<EconomyManager>.Instance.EnemyCAmount;
			
			float totalAmount = eAa + eBa + eCa;
			
			float eAp = eAa / totalAmount;
			float eBp = eBa / totalAmount;
			float eCp = eCa / totalAmount;
			
			float effectiveness = 
				eAp * Singleton<GameBuilderManager>.Instance.GetAffinityPercentage( type, GameBuilderManager.BuildingType.A )
					+ eBp * Singleton<GameBuilderManager>.Instance.GetAffinityPercentage( type, GameBuilderManager.BuildingType.B )
					+ eCp * Singleton<GameBuilderManager>.Instance.GetAffinityPercentage( type, GameBuilderManager.BuildingType.C );
			
			return effectiveness;
		}
		#endregion
	}
}
