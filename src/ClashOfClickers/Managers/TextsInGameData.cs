/*
 * Turns fixed localization keys into display text for the game's builder, tutorial, battle, shop,
 * hero, settings and notification screens by asking I2's LocalizationManager for a term on every
 * read. Keys follow a "Category/KEY" pattern. Parameterless properties pass a literal key. The
 * Get… methods build the key from an index or enum value, and most of them catch any exception and
 * return a fixed English error string instead. Nothing is cached or stored, so each call reflects
 * whatever language the localization manager has active at that moment.
 */
namespace ClashOfClickers.Managers
{
    /// <summary>
    /// Passes itself as the type argument of a generic Singleton base and declares no fields. Every
    /// member's result therefore depends only on its arguments and the localization manager's
    /// current state.
    /// </summary>
    public class TextsInGameData : TaldeNor.DesignPatterns.Singleton<TextsInGameData>
    {
        /// <summary>
        /// Each property has a getter and no backing field, so the lookup runs again on every read.
        /// A string a caller keeps stays in the language that was active when it was read. Keys in
        /// this first group sit under the "Builder/" category.
        /// </summary>
        public string BATTLE_BUTTON_READY { get { return I2.Loc.LocalizationManager.GetTermTranslation("Builder/BATTLE_BUTTON_READY"); } }
        public string NOT_ENOUGH_ORBS { get { return I2.Loc.LocalizationManager.GetTermTranslation("Builder/NOT_ENOUGH_ORBS"); } }
        public string NO_MORE_TROOPS_BUILDER { get { return I2.Loc.LocalizationManager.GetTermTranslation("Builder/NO_MORE_TROOPS_BUILDER"); } }
        public string TOTEM_MESSAGE { get { return I2.Loc.LocalizationManager.GetTermTranslation("Builder/TOTEM_MESSAGE"); } }
        public string BUILDER_COST_UNIT { get { return I2.Loc.LocalizationManager.GetTermTranslation("Builder/BUILDER_COST_UNIT"); } }
        public string UNITS_MESSAGE_STRONG { get { return I2.Loc.LocalizationManager.GetTermTranslation("Builder/UNITS_MESSAGE_STRONG"); } }
        public string UNITS_MESSAGE_WEAK { get { return I2.Loc.LocalizationManager.GetTermTranslation("Builder/UNITS_MESSAGE_WEAK"); } }
        public string NOT_ENOUGH_UNITS { get { return I2.Loc.LocalizationManager.GetTermTranslation("Builder/NOT_ENOUGH_UNITS"); } }
        /// <summary>
        /// Tutorial texts live under the "Tutorial/" category. Each step is a separate property
        /// rather than an indexed getter, so adding a step means adding a property and a matching
        /// term.
        /// </summary>
        public string TUTORIAL_MESSAGE_BATTLE_HERO { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MESSAGE_BATTLE_HERO"); } }
        public string TUTORIAL_MESSAGE_COLLECT { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MESSAGE_COLLECT"); } }
        public string TUTORIAL_MESSAGE_RECRUIT { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MESSAGE_RECRUIT"); } }
        public string TUTORIAL_MESSAGE_GO_BATTLE { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MESSAGE_GO_BATTLE"); } }
        public string TUTORIAL_MESSAGE_SECOND_UNIT { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MESSAGE_SECOND_UNIT"); } }
        public string TUTORIAL_MESSAGE_THIRD_UNIT { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MESSAGE_THIRD_UNIT"); } }
        public string TUTORIAL_MESSAGE_BATTLE { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MESSAGE_BATTLE"); } }
        /// <summary>
        /// Context steps run from 1 to 22, with extra sub-steps 14_1 and 16_1 as keys of their own.
        /// A caller wanting one of those cannot reach it by counting from a number.
        /// </summary>
        public string TUTORIAL_CONTEXT_1 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_1"); } }
        public string TUTORIAL_CONTEXT_2 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_2"); } }
        public string TUTORIAL_CONTEXT_3 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_3"); } }
        public string TUTORIAL_CONTEXT_4 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_4"); } }
        public string TUTORIAL_CONTEXT_5 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_5"); } }
        public string TUTORIAL_CONTEXT_6 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_6"); } }
        public string TUTORIAL_CONTEXT_7 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_7"); } }
        public string TUTORIAL_CONTEXT_8 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_8"); } }
        public string TUTORIAL_CONTEXT_9 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_9"); } }
        public string TUTORIAL_CONTEXT_10 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_10"); } }
        public string TUTORIAL_CONTEXT_11 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_11"); } }
        public string TUTORIAL_CONTEXT_12 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_12"); } }
        public string TUTORIAL_CONTEXT_13 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_13"); } }
        public string TUTORIAL_CONTEXT_14 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_14"); } }
        public string TUTORIAL_CONTEXT_14_1 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_14_1"); } }
        public string TUTORIAL_CONTEXT_15 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_15"); } }
        public string TUTORIAL_CONTEXT_16 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_16"); } }
        public string TUTORIAL_CONTEXT_16_1 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_16_1"); } }
        public string TUTORIAL_CONTEXT_17 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_17"); } }
        public string TUTORIAL_CONTEXT_18 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_18"); } }
        public string TUTORIAL_CONTEXT_19 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_19"); } }
        public string TUTORIAL_CONTEXT_20 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_20"); } }
        public string TUTORIAL_CONTEXT_21 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_21"); } }
        public string TUTORIAL_CONTEXT_22 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_22"); } }

        /// <summary>
        /// Two context messages with the MEAD suffix, kept apart from the numbered context
        /// sequence.
        /// </summary>
        public string TUTORIAL_CONTEXT_MEAD_1 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_MEAD_1"); } }
        public string TUTORIAL_CONTEXT_MEAD_2 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_MEAD_2"); } }

        /// <summary>
        /// APPLE, SKILLTREE and RANKUP context messages come in pairs numbered 1 and 2 under the
        /// same "Tutorial/" category.
        /// </summary>
        public string TUTORIAL_CONTEXT_APPLE_1 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_APPLE_1"); } }
        public string TUTORIAL_CONTEXT_APPLE_2 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_APPLE_2"); } }
        public string TUTORIAL_CONTEXT_SKILLTREE_1 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_SKILLTREE_1"); } }
        public string TUTORIAL_CONTEXT_SKILLTREE_2 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_SKILLTREE_2"); } }
        public string TUTORIAL_CONTEXT_RANKUP_1 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_RANKUP_1"); } }
        public string TUTORIAL_CONTEXT_RANKUP_2 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_CONTEXT_RANKUP_2"); } }
        /// <summary>
        /// Mission texts 1 through 13 are fixed properties. A fourteenth mission needs both a new
        /// property and a new term.
        /// </summary>
        public string TUTORIAL_MISSION_1 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_1"); } }
        public string TUTORIAL_MISSION_2 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_2"); } }
        public string TUTORIAL_MISSION_3 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_3"); } }
        public string TUTORIAL_MISSION_4 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_4"); } }
        public string TUTORIAL_MISSION_5 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_5"); } }
        public string TUTORIAL_MISSION_6 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_6"); } }
        public string TUTORIAL_MISSION_7 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_7"); } }
        public string TUTORIAL_MISSION_8 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_8"); } }
        public string TUTORIAL_MISSION_9 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_9"); } }
        public string TUTORIAL_MISSION_10 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_10"); } }
        public string TUTORIAL_MISSION_11 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_11"); } }
        public string TUTORIAL_MISSION_12 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_12"); } }
        public string TUTORIAL_MISSION_13 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_MISSION_13"); } }
        /// <summary>
        /// The one tutorial key here without a number or context prefix.
        /// </summary>
        public string TUTORIAL_REINFORCEMENT { get { return I2.Loc.LocalizationManager.GetTermTranslation("Tutorial/TUTORIAL_REINFORCEMENT"); } }

        /// <summary>
        /// Input prompts under "General/", separated by which gesture they name: tap, tap or swipe,
        /// and tap and hold.
        /// </summary>
        public string PLAYER_ACTION_TAP { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/PLAYER_ACTION_TAP"); } }
        public string PLAYER_ACTION_TAP_OR_SWIPE { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/PLAYER_ACTION_TAP_OR_SWIPE"); } }
        public string PLAYER_ACTION_TAP_AND_HOLD { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/PLAYER_ACTION_TAP_AND_HOLD"); } }

        /// <summary>
        /// General button and label texts. BUTTON_CONFIRMATION and its _ON and _OFF variants are
        /// three distinct terms.
        /// </summary>
        public string LOCKED { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/LOCKED"); } }
        public string BUTTON_CONFIRMATION { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/BUTTON_CONFIRMATION"); } }
        public string BUTTON_OPTIONS { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/BUTTON_OPTIONS"); } }
        public string BUTTON_MUSIC { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/BUTTON_MUSIC"); } }
        public string BUTTON_SOUND_EFFECTS { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/BUTTON_SOUND_EFFECTS"); } }
        public string BUTTON_NOTIFICATION { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/BUTTON_NOTIFICATION"); } }
        public string BUTTON_RATE_US { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/BUTTON_RATE_US"); } }
        public string BUTTON_CONTACT { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/BUTTON_CONTACT"); } }
        public string BUTTON_CONFIRMATION_ON { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/BUTTON_CONFIRMATION_ON"); } }
        public string BUTTON_CONFIRMATION_OFF { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/BUTTON_CONFIRMATION_OFF"); } }
        public string COMING_SOON { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/COMING_SOON"); } }
        public string KEEP_PLAYING { get { return I2.Loc.LocalizationManager.GetTermTranslation("General/KEEP_PLAYING"); } }

        /// <summary>
        /// Notification texts come from the "LocalNotifications/" category. The gacha notification
        /// is resolved through the method below instead of a property.
        /// </summary>
        public string LOCAL_NOTIFICATION_OFFLINE { get { return I2.Loc.LocalizationManager.GetTermTranslation("LocalNotifications/LOCAL_NOTIFICATION_OFFLINE"); } }
        public string LOCAL_NOTIFICATION_ENERGY { get { return I2.Loc.LocalizationManager.GetTermTranslation("LocalNotifications/LOCAL_NOTIFICATION_ENERGY"); } }
        public string LOCAL_NOTIFICATION_LIFE { get { return I2.Loc.LocalizationManager.GetTermTranslation("LocalNotifications/LOCAL_NOTIFICATION_LIFE"); } }
        /// <summary>
        /// Chooses a notification term by comparing the int index with ShopManager.GachaType values
        /// cast to int. An index equal to Periodic picks the periodic term, and one equal to
        /// DailyAd picks the daily term. Any other index matches no case, so term keeps its initial
        /// value and the lookup still runs with it. Unlike most indexed getters here, there is no
        /// try/catch, so an exception from the lookup reaches the caller.
        /// </summary>
        public string LocalNotificationForGachaWithIndex(int index)
        {
            // The initial assignment gives term a definite value when no case matches, which C#
            // requires before it is read below.
            string term = string.Empty;
            switch (index)
            {
                // Case labels must be constants, and a cast enum member is one, so these cases
                // follow whatever numeric values GachaType assigns. Renumbering the enum changes
                // which index selects each term without touching this switch.
                case (int)ClashOfClickers.Managers.ShopManager.GachaType.Periodic:
                    term = "LocalNotifications/LOCAL_NOTIFICATION_PERIODIC_GACHA";
                    break;
                case (int)ClashOfClickers.Managers.ShopManager.GachaType.DailyAd:
                    term = "LocalNotifications/LOCAL_NOTIFICATION_DAILY_GACHA";
                    break;
            }
            // Runs once after the switch, so both matched and unmatched indexes go through a
            // single translation call.
            string local = I2.Loc.LocalizationManager.GetTermTranslation(term);
            return local;
        }

        /// <summary>
        /// Popup titles and results under "Popups/". The fast-forward feature has three separate
        /// terms: title, result title and earned text.
        /// </summary>
        public string ARMY_OVERLOAD { get { return I2.Loc.LocalizationManager.GetTermTranslation("Popups/ARMY_OVERLOAD"); } }
        public string OFFLINE_EARNINGS { get { return I2.Loc.LocalizationManager.GetTermTranslation("Popups/OFFLINE_EARNINGS"); } }
        public string FAST_FORWARD_TITLE { get { return I2.Loc.LocalizationManager.GetTermTranslation("Popups/FAST_FORWARD_TITLE"); } }
        public string FAST_FORWARD_RESULT_TITLE { get { return I2.Loc.LocalizationManager.GetTermTranslation("Popups/FAST_FORWARD_RESULT_TITLE"); } }
        public string FAST_FORWARD_RESULT_EARNED { get { return I2.Loc.LocalizationManager.GetTermTranslation("Popups/FAST_FORWARD_RESULT_EARNED"); } }

        /// <summary>
        /// Pre-battle screen texts under "Prefight/". The four difficulty labels are separate
        /// properties, not an indexed getter.
        /// </summary>
        public string MENU_TITLE_PREFIGHT { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prefight/MENU_TITLE_PREFIGHT"); } }
        public string DIFFICULTY_1 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prefight/DIFFICULTY_1"); } }
        public string DIFFICULTY_2 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prefight/DIFFICULTY_2"); } }
        public string DIFFICULTY_3 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prefight/DIFFICULTY_3"); } }
        public string DIFFICULTY_4 { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prefight/DIFFICULTY_4"); } }
        public string PLAYER_STRENGTH { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prefight/PLAYER_STRENGTH"); } }
        public string ENEMY_STRENGTH { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prefight/ENEMY_STRENGTH"); } }
        public string PLAYER_ARMY { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prefight/PLAYER_ARMY"); } }
        public string BATTLE_BUTTON_FIGHT { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prefight/BATTLE_BUTTON_FIGHT"); } }
        public string DISBAND_BUTTON_BATTLE { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prefight/DISBAND_BUTTON_BATTLE"); } }
        public string PREFIGHT_LEVEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prefight/PREFIGHT_LEVEL"); } }

        /// <summary>
        /// Upgrade orbs menu texts. The parameterless ones are plain properties; upgrade names and
        /// perk descriptions go through the indexed methods below.
        /// </summary>
        public string MENU_TITLE_ORBS { get { return I2.Loc.LocalizationManager.GetTermTranslation("UpgradeOrbs/MENU_TITLE_ORBS"); } }
        public string UPGRADE_ORBS_LEVEL_UP { get { return I2.Loc.LocalizationManager.GetTermTranslation("UpgradeOrbs/UPGRADE_ORBS_LEVEL_UP"); } }
        public string UPGRADE_ORBS_EVOLVE { get { return I2.Loc.LocalizationManager.GetTermTranslation("UpgradeOrbs/UPGRADE_ORBS_EVOLVE"); } }
        public string UPGRADE_ORBS_LEVEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("UpgradeOrbs/UPGRADE_ORBS_LEVEL"); } }
        /// <summary>
        /// Builds "UpgradeOrbs/UPGRADE_ORBS_UPGRADE", then the index padded to two digits, then
        /// "_NAME". For example, indexUpgrade 3 gives "UpgradeOrbs/UPGRADE_ORBS_UPGRADE03_NAME".
        /// </summary>
        public string GetUpgradeOrbsUpgradeName(int indexUpgrade)
        {
            // Any exception from building the key or from the lookup is swallowed here and
            // replaced by the fixed string below. That fallback is English and is not itself
            // localized.
            try
            {
                // The "00" custom format pads to at least two digits and never truncates. So 7
                // becomes "07", 12 stays "12", 100 becomes "100", and -5 becomes "-05". Term names
                // must use the same padding to be found.
                return I2.Loc.LocalizationManager.GetTermTranslation("UpgradeOrbs/UPGRADE_ORBS_UPGRADE" + indexUpgrade.ToString("00") + "_NAME");
            }
            catch (System.Exception)
            {
                return "ERROR UPGRADE ORBS NAME";
            }
        }
        /// <summary>
        /// Same pattern as the upgrade names, with "PERK" in the middle and "_DESCRIPTION" at the
        /// end. For example, indexPerk 12 gives "UpgradeOrbs/UPGRADE_ORBS_PERK12_DESCRIPTION".
        /// </summary>
        public string GetUpgradeOrsPerkDescription(int indexPerk)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("UpgradeOrbs/UPGRADE_ORBS_PERK" + indexPerk.ToString("00") + "_DESCRIPTION");
            }
            catch (System.Exception)
            {
                return "ERROR UPGRADE PERK DESCRIPTION";
            }
        }

        /// <summary>
        /// Ship menu texts under "Ship/", each a fixed term.
        /// </summary>
        public string MENU_TITLE_SHIP { get { return I2.Loc.LocalizationManager.GetTermTranslation("Ship/MENU_TITLE_SHIP"); } }
        public string TROOPS_EVOLUTION { get { return I2.Loc.LocalizationManager.GetTermTranslation("Ship/TROOPS_EVOLUTION"); } }
        public string TROOPS_EVOLUTION_DESCRIPTION { get { return I2.Loc.LocalizationManager.GetTermTranslation("Ship/TROOPS_EVOLUTION_DESCRIPTION"); } }
        public string SHIP_COST_UNIT { get { return I2.Loc.LocalizationManager.GetTermTranslation("Ship/SHIP_COST_UNIT"); } }
        public string SHIP_UPGRADE { get { return I2.Loc.LocalizationManager.GetTermTranslation("Ship/SHIP_UPGRADE"); } }
        public string LEVEL_UP_SHIP { get { return I2.Loc.LocalizationManager.GetTermTranslation("Ship/LEVEL_UP_SHIP"); } }        
        public string SHIP_LEVEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Ship/SHIP_LEVEL"); } }

        /// <summary>
        /// Battle texts under "Battle/". BATTLE_BEGIN and BATTLE_BEGIN_TAPSWIPE are separate terms.
        /// </summary>
        public string BATTLE_BEGIN { get { return I2.Loc.LocalizationManager.GetTermTranslation("Battle/BATTLE_BEGIN"); } }
        public string BATTLE_BEGIN_TAPSWIPE { get { return I2.Loc.LocalizationManager.GetTermTranslation("Battle/BATTLE_BEGIN_TAPSWIPE"); } }
        public string BATTLE_USE_POWERUP { get { return I2.Loc.LocalizationManager.GetTermTranslation("Battle/BATTLE_USE_POWERUP"); } }
        public string RESULT_VICTORY { get { return I2.Loc.LocalizationManager.GetTermTranslation("Battle/RESULT_VICTORY"); } }
        public string RESULT_DEFEAT { get { return I2.Loc.LocalizationManager.GetTermTranslation("Battle/RESULT_DEFEAT"); } }
        /// <summary>
        /// The battle-screen counterpart of NO_MORE_TROOPS_BUILDER. The two look up different
        /// categories even though the key names are alike.
        /// </summary>
        public string NO_MORE_TROOPS_BATTLE { get { return I2.Loc.LocalizationManager.GetTermTranslation("Battle/NO_MORE_TROOPS_BATTLE"); } }
        public string PLAYER_POWER { get { return I2.Loc.LocalizationManager.GetTermTranslation("Battle/PLAYER_POWER"); } }
        public string ENEMY_POWER { get { return I2.Loc.LocalizationManager.GetTermTranslation("Battle/ENEMY_POWER"); } }

        /// <summary>
        /// The padded index is appended directly, with no suffix. For example, indexOffering 4
        /// gives "Offerings/OFFERINGS_NAME04".
        /// </summary>
        public string GetOfferingName(int indexOffering)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Offerings/OFFERINGS_NAME" + indexOffering.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR OFFERING NAME";
            }
        }


        /// <summary>
        /// Appends the padded hero index to "Heroes/HEROES_HERO_NAME". Hero 0 gives "...NAME00".
        /// GetHeroBio uses the same padding, so one index reaches both a hero's name and its bio.
        /// </summary>
        public string GetHeroName(int indexHero)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_HERO_NAME" + indexHero.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR HERO NAME";
            }
        }
        /// <summary>
        /// Skill names and GetHeroSkillDescription take the same index and padding. Skill 9 maps to
        /// HEROES_SKILL_NAME09 and HEROES_SKILL_DESCRIPTION09.
        /// </summary>
        public string GetHeroSkillName(int indexSkill)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_SKILL_NAME" + indexSkill.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR HERO SKILL NAME";
            }
        }
        /// <summary>
        /// Pairs with GetHeroSkillName through the shared index. Only the key prefix and the
        /// fallback text differ.
        /// </summary>
        public string GetHeroSkillDescription(int indexSkill)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_SKILL_DESCRIPTION" + indexSkill.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR HERO SKILL DESCRIPTION";
            }
        }
        /// <summary>
        /// The indexSkill argument is appended, padded, to the HEROES_POWERUP_NAME prefix. For
        /// example, 2 gives "Heroes/HEROES_POWERUP_NAME02".
        /// </summary>
        public string GetHeroPowerUpName(int indexSkill)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_POWERUP_NAME" + indexSkill.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR HERO POWERUP NAME";
            }
        }
        /// <summary>
        /// Uses the same index and padding as GetHeroPowerUpName, with the
        /// HEROES_POWERUP_DESCRIPTION prefix.
        /// </summary>
        public string GetHeroPowerUpDescription(int indexSkill)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_POWERUP_DESCRIPTION" + indexSkill.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR HERO POWERUP DESCRIPTION";
            }
        }
        /// <summary>
        /// Rarity labels are indexed the same way. Rarity 1 looks up "Heroes/HEROES_RARITY01".
        /// </summary>
        public string GetHeroRarity(int indexRarity)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_RARITY" + indexRarity.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR HERO RARITY";
            }
        }
        /// <summary>
        /// Shares its index scheme with GetHeroName. Hero 5 resolves to HEROES_BIO05 here and
        /// HEROES_HERO_NAME05 there.
        /// </summary>
        public string GetHeroBio(int indexHero)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_BIO" + indexHero.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR HERO BIO";
            }
        }
        /// <summary>
        /// Takes no index and looks up one fixed term, yet still uses the try/catch fallback that
        /// the parameterless properties lack.
        /// </summary>
        public string GetHeroAffinitySkill()
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_AFFINITY_SKILL");
            }
            catch (System.Exception)
            {
                return "ERROR HERO AFFINITY SKILL";
            }
        }
        /// <summary>
        /// Indexed affinity power-up text. For example, index 1 gives
        /// "Heroes/HEROES_AFFINITY_POWERUP01".
        /// </summary>
        public string GetHeroAffinityPowerUp(int index)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_AFFINITY_POWERUP" + index.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR HERO AFFINITY POWER UP";
            }
        }
        /// <summary>
        /// Hero status and button labels as fixed properties, without the error fallback of the
        /// methods above.
        /// </summary>
        public string HEROES_REVIVE_COUNTDOWN { get { return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_REVIVE_COUNTDOWN"); } }
        public string HEROES_RESTED_COUNTDOWN { get { return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_RESTED_COUNTDOWN"); } }
        public string HEROES_MAX_RANK_LABEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_MAX_RANK_LABEL"); } }
        public string HEROES_NEXTRANK_LABEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_NEXTRANK_LABEL"); } }
        public string HEROES_HEAL_BUTTON_LABEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_HEAL_BUTTON_LABEL"); } }
        public string HEROES_REVIVE_BUTTON_LABEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Heroes/HEROES_REVIVE_BUTTON_LABEL"); } }

        /// <summary>
        /// Unlike the padded getters, this appends the index after an underscore with default int
        /// formatting and no padding. So 3 gives "Shop/SHOP_GACHA_NAME_3", where a padded getter
        /// would produce "03". There is no try/catch, so lookup exceptions propagate.
        /// </summary>
        public string GetShopGachaName(int index)
        {
            return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_NAME_" + index);
        }
        /// <summary>
        /// Same unpadded scheme as the gacha name. For example, index 3 gives
        /// "Shop/SHOP_GACHA_DESCRIPTION_3".
        /// </summary>
        public string GetShopGachaDescription(int index)
        {
            return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_DESCRIPTION_" + index);
        }
        /// <summary>
        /// Same unpadded scheme again, with the SHOP_GACHA_BONUS_ prefix.
        /// </summary>
        public string GetShopGachaBonus(int index)
        {
            return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_BONUS_" + index);
        }

        /// <summary>
        /// Gacha reward labels and descriptions as fixed properties. Each reward type has a LABEL
        /// term and, for most types, a matching description term.
        /// </summary>
        public string SHOP_GACHA_FREE_LABEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_FREE_LABEL"); } }
        public string SHOP_GACHA_REWARD_NEWHERO { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_NEWHERO"); } }


        public string SHOP_GACHA_REWARD_LABEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_LABEL"); } }

        public string SHOP_GACHA_REWARD_HARDCURRENCY_LABEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_HARDCURRENCY_LABEL"); } }
        public string SHOP_GACHA_REWARD_HARDCURRENCY_DESCRIPTION { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_HARDCURRENCY_DESCRIPTION"); } }

        public string SHOP_GACHA_REWARD_ITEM_LABEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_ITEM_LABEL"); } }
        public string SHOP_GACHA_REWARD_ITEM_LABEL_DESCRIPTION { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_ITEM_LABEL_DESCRIPTION"); } }

        public string SHOP_GACHA_REWARD_POWERUP_LABEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_POWERUP_LABEL"); } }
        public string SHOP_GACHA_REWARD_POWERUP_LABEL_DESCRIPTION { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_POWERUP_LABEL_DESCRIPTION"); } }

        public string SHOP_GACHA_REWARD_PERMAUPGRADE_LABEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_PERMAUPGRADE_LABEL"); } }
        public string SHOP_GACHA_REWARD_SOFT2_LABEL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_SOFT2_LABEL"); } }
        public string SHOP_GACHA_REWARD_SOFT2_LABEL_DESCRIPTION { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_SOFT2_LABEL_DESCRIPTION"); } }

        /// <summary>
        /// Description for the permanent upgrade reward, paired with
        /// SHOP_GACHA_REWARD_PERMAUPGRADE_LABEL.
        /// </summary>
        public string SHOP_GACHA_REWARD_PERMAUPGRADE_LABEL_DESCRIPTION { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_PERMAUPGRADE_LABEL_DESCRIPTION"); } }

        /// <summary>
        /// Info-panel descriptions for two gacha kinds, PREMIUM and PRESTIGE, each its own term.
        /// </summary>
        public string SHOP_INFO_PREMIUM_GACHA_DESCRIPTION { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_INFO_PREMIUM_GACHA_DESCRIPTION"); } }
        public string SHOP_INFO_PRESTIGE_GACHA_DESCRIPTION { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_INFO_PRESTIGE_GACHA_DESCRIPTION"); } }

        public string SHOP_GACHA_INFO_WIN { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_INFO_WIN"); } }
        public string SHOP_GACHA_INFO_TOTAL { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_INFO_TOTAL"); } }


        /// <summary>
        /// Shop power-up names use two-digit padding after the prefix. For example, indexPowerup 6
        /// gives "Shop/SHOP_POWERUPS_POWERUP_NAME06".
        /// </summary>
        public string GetShopPowerupsPowerupName(int indexPowerup)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_POWERUPS_POWERUP_NAME" + indexPowerup.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR SHOP POWERUP NAME";
            }
        }
        /// <summary>
        /// Same padding as the power-up name, with the DESCRIPTION prefix.
        /// </summary>
        public string GetShopPowerupsPowerupDescription(int indexPowerup)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_POWERUPS_POWERUP_DESCRIPTION" + indexPowerup.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR SHOP POWERUP DESCRIPTION";
            }
        }
        /// <summary>
        /// Shop item names use the SHOP_POWERUPS_ITEM_NAME prefix with the padded index. The
        /// fallback text matches the one from GetShopPowerupsPowerupName.
        /// </summary>
        public string GetShopPowerupsItemName(int indexItem)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_POWERUPS_ITEM_NAME" + indexItem.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR SHOP POWERUP NAME";
            }
        }
        /// <summary>
        /// Looks up an item description template and fills its first placeholder with a percentage
        /// chosen from the index. Item 1 gets 0.25 × 100 = 25 in
        /// "Shop/SHOP_POWERUPS_ITEM_DESCRIPTION01". Item 2 gets 1 × 100 = 100. Every other item
        /// index gets 0.
        /// </summary>
        public string GetShopPowerupsItemDescription(int indexItem)
        {
            try
            {
                // The zero default is what any index other than 1 or 2 formats into the template.
                var percent = 0f;
                if (indexItem == 1)
                    percent = 0.25f;
                else if (indexItem == 2)
                    percent = 1f;
                // The translated text is the format string, so a brace pattern that string.Format
                // cannot parse, or a placeholder beyond {0}, throws. The catch below turns that
                // into the fixed error string. The argument is a float, so its default formatting
                // applies.
                return string.Format(I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_POWERUPS_ITEM_DESCRIPTION" + indexItem.ToString("00")), percent * 100);
            }
            catch (System.Exception)
            {
                return "ERROR SHOP POWERUP DESCRIPTION";
            }
        }

        /// <summary>
        /// Skill tree node names use the SHOP_SKILLTREE_SKILLNAME prefix with two-digit padding.
        /// For example, indexSkill 10 gives "...SKILLNAME10".
        /// </summary>
        public string GetShopSkillName(int indexSkill)
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_SKILLTREE_SKILLNAME" + indexSkill.ToString("00"));
            }
            catch (System.Exception)
            {
                return "ERROR SHOP SKILL NAME";
            }
        }
        /// <summary>
        /// A fixed term wrapped in the same try/catch fallback used by the indexed getters.
        /// </summary>
        public string GetShopSkillTreeFreePoints()
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_SKILLTREE_FREE");
            }
            catch (System.Exception)
            {
                return "ERROR SHOP SKILL TREE FREE";
            }
        }
        /// <summary>
        /// A fixed term with its own fallback text, in the same shape as
        /// GetShopSkillTreeFreePoints.
        /// </summary>
        public string GetShopSkillTreeMaxPoints()
        {
            try
            {
                return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_SKILLTREE_MAX");
            }
            catch (System.Exception)
            {
                return "ERROR SHOP SKILL TREE MAX";
            }
        }

        /// <summary>
        /// Translates all five reward-type terms into an array on each call, then returns the one
        /// at index. The order is 0 hero, 1 hard currency, 2 power-up, 3 item, 4 permanent upgrade,
        /// so callers' indexes must follow it. All five lookups run even though only one result is
        /// used.
        /// </summary>
        public string GetGachaRewardType(int index)
        {
            try
            {
                string[] typesString = new string[]
                {
                I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_HERO_TYPE"),              
                I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_HARDCURRENCY_TYPE"),
                I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_POWERUP_TYPE"),
                I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_ITEM_TYPE"),
                I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REWARD_PERMAUPGRADE_TYPE"),
                };
                // An index below 0 or above 4 throws IndexOutOfRangeException, which the catch
                // turns into "ERROR GACHA REWARD TYPE".
                return typesString[index];
            }
            catch (System.Exception)
            {
                return "ERROR GACHA REWARD TYPE";
            }
        }

        /// <summary>
        /// Gacha pull-count and unlock labels as fixed properties under "Shop/".
        /// </summary>
        public string SHOP_GACHA_PULLS_LEFT { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_PULLS_LEFT"); } }
        public string SHOP_GACHA_NO_MORE_PULLS { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_NO_MORE_PULLS"); } }
        public string SHOP_GACHA_REACHSTAGE { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_GACHA_REACHSTAGE"); } }
        public string SHOP_PULLS_MULTI { get { return I2.Loc.LocalizationManager.GetTermTranslation("Shop/SHOP_PULLS_MULTI"); } }


        /// <summary>
        /// Prestige descriptions under "Prestige/".
        /// </summary>
        public string PRESTIGE_BONUS_DESC { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prestige/PRESTIGE_BONUS_DESC"); } }
        public string PRESTIGE_SOULS_DESC { get { return I2.Loc.LocalizationManager.GetTermTranslation("Prestige/PRESTIGE_SOULS_DESC"); } }

        /// <summary>
        /// On and off texts for each setting are separate terms, so a caller picks one of a pair by
        /// the setting's state.
        /// </summary>
        public string SETTINGS_SOUND_ON { get { return I2.Loc.LocalizationManager.GetTermTranslation("Settings/SETTINGS_SOUND_ON"); } }
        public string SETTINGS_SOUND_OFF { get { return I2.Loc.LocalizationManager.GetTermTranslation("Settings/SETTINGS_SOUND_OFF"); } }
        public string SETTINGS_MUSIC_ON { get { return I2.Loc.LocalizationManager.GetTermTranslation("Settings/SETTINGS_MUSIC_ON"); } }
        public string SETTINGS_MUSIC_OFF { get { return I2.Loc.LocalizationManager.GetTermTranslation("Settings/SETTINGS_MUSIC_OFF"); } }
        public string SETTINGS_NOTIFICATION_ON { get { return I2.Loc.LocalizationManager.GetTermTranslation("Settings/SETTINGS_NOTIFICATION_ON"); } }
        public string SETTINGS_NOTIFICATION_OFF { get { return I2.Loc.LocalizationManager.GetTermTranslation("Settings/SETTINGS_NOTIFICATION_OFF"); } }
        public string SETTINGS_SUPPORT_MESSAGE { get { return I2.Loc.LocalizationManager.GetTermTranslation("Settings/SETTINGS_SUPPORT_MESSAGE"); } }

        /// <summary>
        /// The key is the enum member's name after "InventoryItems/", so renaming a member in
        /// UserInventory.Items changes the term looked up. A value with no named member formats as
        /// its number, and the key becomes something like "InventoryItems/7". There is no
        /// try/catch.
        /// </summary>
        public string GetInventoryItemName(ClashOfClickers.Documents.User.UserInventory.Items item)
        {
            return I2.Loc.LocalizationManager.GetTermTranslation("InventoryItems/" + item.ToString());
        }
        /// <summary>
        /// Same key as the item name, with "_DESCRIPTION" appended. For example, a member named X
        /// resolves to "InventoryItems/X_DESCRIPTION".
        /// </summary>
        public string GetInventoryItemDescription(ClashOfClickers.Documents.User.UserInventory.Items item)
        {
            return I2.Loc.LocalizationManager.GetTermTranslation("InventoryItems/" + item.ToString() + "_DESCRIPTION");
        }
    }
}
