using System;
using System.Collections.Generic;

namespace ClashOfClickers.Documents
{
    /// <summary>
    /// The player's save record. UserManager keeps one, writes it as JSON and reads it back, so
    /// every saved value is a public field. Fields missing from an older save keep the values set
    /// here; SoftLaunch stays false for such a save, and UserManager then replaces it.
    /// </summary>
    public partial class User
    {
        /// <summary>
        /// Slots kept for the timed gem and item deals, one per shop row id.
        /// </summary>
        private const int NumDealSlots = 20;

        public bool SoftLaunch = false;

        public int Strength = 0;
        public int Stage = 0;
        public int StageTries = 0;
        public int UnitLevel = 0;
        public int TotalBattles = 0;

        public CocInt Resource1 = (CocInt)0;
        public CocInt Resource2 = (CocInt)0;
        public CocInt Resource3Hard = (CocInt)0;
        public CocInt Resource2Total = (CocInt)0;
        public CocInt PreviousResource2Total = (CocInt)0;

        public int NumPrestigeDone = 0;
        public CocInt PrestigePoints = (CocInt)0;
        public CocInt LifetimePrestigePoints = (CocInt)0;
        public CocInt BackPrestigeResource1 = (CocInt)0;
        public CocInt BackPrestigeResource2 = (CocInt)0;
        public UserStatus Status = new UserStatus();

        public int UnitAAmount = 0;
        public int UnitBAmount = 0;
        public int UnitCAmount = 0;
        public float UnitAWeight = 0f;
        public float UnitBWeight = 0f;
        public float UnitCWeight = 0f;
        public float TotalUnitsWeight = 0f;

        public DataBuilding UnitsBuilding = new DataBuilding();
        public DataShip Ship = new DataShip();
        public DataUpgradeResources UpgradeResources = new DataUpgradeResources();

        public DateTime InstallDate;
        public DateTime FirstPlayDate;
        public DateTime LastBuilderSessionDate;
        public double MinutesOffline = 0;
        public bool GiveReward = false;
        public bool PendingLevelUpPopup = false;

        public TutorialState CurrentTutorial = TutorialState.TAP_SWIPE_ORB_1;
        public TutorialProgressClass TutorialProgress = new TutorialProgressClass();

        public List<TemporalOffering> TemporalOfferings = new List<TemporalOffering>();
        public List<int> PendingInstantOfferings = new List<int>();
        public List<int> PendingTemporalOfferings = new List<int>();

        /// <summary>
        /// Heroes by id. Ids come from HeroIdCounter, which only grows; -1 means no hero.
        /// </summary>
        public Dictionary<int, HeroData> AllyHeroes = new Dictionary<int, HeroData>();
        public int HeroIdCounter = 0;
        public int LastAddedHeroId = -1;
        public int LastUpgradedHeroId = -1;
        /// <summary>
        /// The three deck slots hold hero ids; -1 is an empty slot.
        /// </summary>
        public int[] IndsDeckPlayerHeroes = new int[] { -1, -1, -1 };

        public int IdunApples = 0;
        public DateTime IdunApplesTime;
        public int LifePotionS = 0;
        public int LifePotionM = 0;
        public UserInventory Inventory = new UserInventory();

        /// <summary>
        /// Both gacha lists and the meta skill list start empty; UserManager pads them to the
        /// economy's counts once the data is loaded.
        /// </summary>
        public List<DateTime> GachaLastUseDates = new List<DateTime>();
        public List<int> GachaNumShots = new List<int>();
        public List<int> MetaSkillState = new List<int>();

        /// <summary>
        /// Each timed window is anchored at its next-event date, which the new user sets to the
        /// install time; the first scheduling then adds its first wait to it.
        /// </summary>
        public bool HasStarterPack = false;
        public DateTime StarterPackNextEvent;
        public DateTime StarterPackNextPopUp;
        public bool FirstStarterPackEventDateSet = false;
        public DateTime[] GemsExtraGemsNextEvent = new DateTime[NumDealSlots];
        public bool[] GemsExtraGemsFirstEventDateSet = new bool[NumDealSlots];
        public DateTime[] ItemsExtraItemsNextEvent = new DateTime[NumDealSlots];
        public bool[] ItemsExtraItemsFirstEventDateSet = new bool[NumDealSlots];

        public UserSettings Settings = new UserSettings();
        public bool SoundOn = true;
        public bool MusicOn = true;
        public bool NotificationOn = true;
        public Languages Language = Languages.English;

        public long NumberTaps = 0;
        public int NumberCrows = 0;
        public int Totem = 0;

        /// <summary>
        /// A default PopUpRateLastShown (the minimum date) means the rate popup was never shown.
        /// </summary>
        public DateTime PopUpRateLastShown;
        public int CurrentNumSessionsFirstDay = 0;
        public bool RatePostponed = false;
        public bool RateCompleted = false;
        public int NumberTimesPopUpRateShown = 0;
        /// <summary>
        /// One counter per RateComboSolution value, indexed by the value.
        /// </summary>
        public int[] RateComboSolutionTimes = new int[Enum.GetValues(typeof(RateComboSolution)).Length];

        /// <summary>
        /// A new player: first tutorial step, stage 0, empty army, no heroes, the first upgrade
        /// discovered, and every date stamped now.
        /// </summary>
        public static User GetNewDefaultUser()
        {
            User user = new User();
            DateTime now = TimeUtil.Instance.Now();
            user.SoftLaunch = true;
            user.InstallDate = now;
            user.FirstPlayDate = now;
            user.LastBuilderSessionDate = now;
            user.IdunApplesTime = now;
            user.StarterPackNextEvent = now;
            user.StarterPackNextPopUp = now;
            for (int i = 0; i < NumDealSlots; i++)
            {
                user.GemsExtraGemsNextEvent[i] = now;
                user.ItemsExtraItemsNextEvent[i] = now;
            }
            user.ResetUpgradeResources();
            return user;
        }

        /// <summary>
        /// Back to the full list of upgrades at level 0 without perks, where only the first one is
        /// discovered: the others are revealed one by one as the previous one becomes affordable.
        /// </summary>
        public void ResetUpgradeResources()
        {
            UpgradeResources = new DataUpgradeResources();
            for (int i = 0; i < GlobalConstants.NumberUpgradeResources; i++)
            {
                UpgradeResources.DataUpgradeResourcesList.Add(new DataSingleUpgradeResources(i, (CocInt)0, 0, 0, i == 0, false));
            }
        }

        /// <summary>
        /// Back to the first ship level and evolution.
        /// </summary>
        public void ResetShip()
        {
            Ship = new DataShip();
        }

        public class UserStatus
        {
            /// <summary>
            /// Highest values ever reached; prestige resets do not lower them.
            /// </summary>
            public CocInt RecordPrestigeResource1 = (CocInt)0;
            public CocInt RecordPrestigeResource2 = (CocInt)0;
            public int RecordStage = 0;
        }

        public class UserSettings
        {
            public bool Notifications = true;
        }

        public enum RateComboSolution
        {
            Yes_Yes,
            Yes_No,
            No_Yes,
            No_No
        }

        /// <summary>
        /// A timed merchant bonus: the offering action to run, its value and the seconds left.
        /// A struct, so callers write a changed copy back into the list.
        /// </summary>
        public struct TemporalOffering
        {
            public int indexOffering;
            public float val;
            public float time;
        }
    }
}
