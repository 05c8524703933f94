/*
 * Loads game tuning tables from a GoogleSpreadsheet source into typed Doc objects and hands them
 * to the rest of the game by index. Init must run first: it creates every list and holder object
 * and subscribes to the spreadsheet's new-version event. LoadData then requests the data; on
 * success it records the version string, runs one reader per named worksheet through
 * ReadDataFromJsonNode, and raises OnLoadDataFinish. Each reader turns the rows of one worksheet
 * into a list, a list of per-id buckets, or fields of a shared holder object. The public getters
 * read those fields and return the last element when an index runs past the end.
 */
using AlleTro;
using ClashOfClickers.Documents;
using System.Reflection;
using System;
using System.Collections.Generic;
using UnityEngine;
using GSSNiceJson;
using TaldeNor.Utils;

namespace ClashOfClickers.Managers
{
    /// <summary>
    /// A MonoBehaviour so it can sit on a scene object, but none of Unity's lifecycle callbacks
    /// appear here; its state is filled only through Init and LoadData.
    /// </summary>
    public class DocumentManager : MonoBehaviour
    {
        public delegate void LoadDataFinishEventHandler();
        /// <summary>
        /// Raised once per successful LoadData, after every worksheet reader has run. It is not
        /// raised from the error callback, so listeners waiting on it get no signal when the
        /// download fails.
        /// </summary>
        public event LoadDataFinishEventHandler OnLoadDataFinish;

        public delegate void NewDataDownloadedEventHandler();
        /// <summary>
        /// Raised when the spreadsheet reports a new version. The handler only forwards the signal
        /// and leaves the loaded tables as they are, so a listener has to call LoadData to read the
        /// new data.
        /// </summary>
        public event NewDataDownloadedEventHandler OnNewDataDownloaded;

        public bool ErrorReadingResources = false;

        private int _numberColumnsPerTier = 6;

        /// <summary>
        /// All row lists start empty in Init. Most readers replace their list with a new one on
        /// each read, while the UnitStats, HeroesAffinity, SkillsUpgradeRequisites, ShopGems,
        /// ShopItems and Collectibles readers append to the list they find.
        /// </summary>
        private List<DocBuildingLevel> _buildingLevels;        
        private List<DocUpgradeResources> _upgradeResources;
        private List<DocUpgradePerk> _upgradePerks;
        private List<DocEnemyArmy> _enemyArmy;
        private List<DocEnemyHeroes> _enemyHeroes;
        private List<DocEnemyPowerups> _enemyPowerups;
        private List<DocIAEnemy> _iaEnemyUseHeroOptions;
        private List<DocIAEnemy> _iaEnemyUsePowerupOptions;
        private List<DocUnitStats> _unitStats;
        private List<DocOffering> _offerings;
        private List<DocBehaviourModifier> _behaviourModifiers;
        private List<DocMetaSkill> _metaSkills;
        private List<DocHero> _heroes;
        /// <summary>
        /// Outer index is the HeroId column and each inner list holds every affinity row for that
        /// hero; ids with no rows get empty inner lists so the outer index stays aligned.
        /// </summary>
        private List<List<DocHeroesAffinity>> _heroesAffinity;
        /// <summary>
        /// Bucketed by HeroId in the same way as _heroesAffinity, with empty lists padding any ids
        /// that have no rows.
        /// </summary>
        private List<List<DocSkillsUpgradeRequisites>> _skillsUpgradeRequisites;

        /// <summary>
        /// Filled property by property through reflection from name/value rows rather than rebuilt,
        /// so any property the sheet does not name keeps its current value.
        /// </summary>
        private DocGlobalParameters _globalParameters;        
        /// <summary>
        /// Outer index is the GachaId column of the GachaRewards sheet; see
        /// ReadDatabaseGachaRewards for how the buckets are padded.
        /// </summary>
        private List<List<DocGachaReward>> _gachaRewards;
        private List<DocGacha> _gachas;
        private List<DocShopGems> _shopGems;
        private List<DocShopItems> _shopItems;
        private List<DocParametersTiersHeroesRanks> _parametersTiersHeroesRanks;
        private DocBattleRewardCriticalHit _battleRewardCriticalHit;
        private DocComboTotem _comboTotem;
        private DocBuilderCrowReward _builderCrowReward;
        private DocComboFight _comboFight;
        private List<DocCollectible> _collectibles;

        /// <summary>
        /// Set in Init and used by LoadData to fetch the sheets; Init also attaches the new-version
        /// listener to it.
        /// </summary>
        private GoogleSpreadsheet _gss;

        private int _onlineMinVersion;
        private int _onlineDataVersion = int.MaxValue;
        private string _onlineBrokenVersions = "0";

        private int _updateCacheTimeoutSeconds = 0;

        /// <summary>
        /// Empty until the first successful load, then "version-build" as built in LoadData.
        /// </summary>
        private string _currentDataVersion = string.Empty;

        private JsonNode _resourcesCache = null;

        public DocGlobalParameters GlobalParameters
        {
            get { return _globalParameters; }
        }

        public IList<DocOffering> Offerings
        {
            // AsReadOnly wraps the list held at the time of the call, so callers cannot add or
            // remove rows. ReadDatabaseOfferings assigns a new list on each read, so a wrapper
            // kept from before a reload still shows the old rows.
            get { return _offerings.AsReadOnly(); }
        }

        /// <summary>
        /// Row position, not any id column, selects the perk; an index past the end is clamped by
        /// GetElementFromList, e.g. 3 rows and index 7 return row 2.
        /// </summary>
        public DocUpgradePerk GetUpgradePerks(int index)
        {
            return GetElementFromList(_upgradePerks, index);
        }
        /// <summary>
        /// Reads the list field directly, so calling this or any other count method before Init
        /// throws a NullReferenceException.
        /// </summary>
        public int GetUpgradePerksCount()
        {
            return _upgradePerks.Count;
        }

        /// <summary>
        /// Position in the Building sheet; the Level column stored in each row plays no part in the
        /// lookup.
        /// </summary>
        public DocBuildingLevel GetBuildingLevels(int index)
        {
            return GetElementFromList(_buildingLevels, index);
        }
        public int GetBuildingLevelsCount()
        {
            return _buildingLevels.Count;
        }        

        public DocBattleRewardCriticalHit BattleRewardCriticalHit
        {
            get { return _battleRewardCriticalHit; }
        }

        public DocComboTotem ComboTotem
        {
            get { return _comboTotem; }
        }

        public DocBuilderCrowReward BuilderCrowReward
        {
            get { return _builderCrowReward; }
        }

        public DocOffering GetOfferings(int index)
        {
            return GetElementFromList(_offerings, index);
        }

        public int GetOfferingsCount()
        {
            return _offerings.Count;
        }

        public DocBehaviourModifier GetBehaviourModifiers(int index)
        {
            return GetElementFromList(_behaviourModifiers, index);
        }

        public int GetBehaviourModifiersCount()
        {
            return _behaviourModifiers.Count;
        }

        public DocMetaSkill GetMetaSkills(int index)
        {
            return GetElementFromList(_metaSkills, index);
        }

        public int GetMetaSkillsCount()
        {
            return _metaSkills.Count;
        }

        /// <summary>
        /// heroType is a position in the Heroes sheet's row order, not the Id column; the two agree
        /// only when rows are sorted by Id starting at zero.
        /// </summary>
        public DocHero GetHeroes(int heroType)
        {
            return GetElementFromList(_heroes, heroType);
        }

        public int GetHeroesCount()
        {
            return _heroes.Count;
        }

        public DocComboFight ComboFight
        {
            get { return _comboFight; }
        }

        /// <summary>
        /// For example a download with version 12 and build 3 gives "12-3".
        /// </summary>
        public string CurrentDataVersion
        {
            get { return _currentDataVersion; }
        }

        /// <summary>
        /// Two clamped lookups: gachaIndex picks the bucket and rewardIndex the row inside it. A
        /// bucket created only as padding for a gacha id with no reward rows is empty, and indexing
        /// an empty list throws instead of returning null.
        /// </summary>
        public DocGachaReward GetGachaReward(int gachaIndex, int rewardIndex)
        {
            var gachaRewards = GetElementFromList(_gachaRewards, gachaIndex);

            if (gachaRewards != null)
            {
                return GetElementFromList(gachaRewards, rewardIndex);
            }
            else
            {
                return null;
            }
        }        

        /// <summary>
        /// A gachaIndex past the last bucket reports the last bucket's count, matching the clamping
        /// that GetGachaReward applies to the same index.
        /// </summary>
        public int GetGachaRewardsCount(int gachaIndex)
        {
            var gachaRewards = GetElementFromList(_gachaRewards, gachaIndex);
            if (gachaRewards != null)
            {
                return gachaRewards.Count;
            }
            else
            {
                return 0;
            }
        }
        
        public DocGacha GetGacha(int gachaIndex)
        {
            return GetElementFromList(_gachas, gachaIndex);
        }

        public int GetGachasCount()
        {
            return _gachas.Count;
        }

        public DocShopGems GetShopGems(int index)
        {
            return GetElementFromList(_shopGems, index);
        }

        public int GetShopGemsCount()
        {
            return _shopGems.Count;
        }

        public DocShopItems GetShopItems(int index)
        {
            return GetElementFromList(_shopItems, index);
        }

        public int GetShopItemsCount()
        {
            return _shopItems.Count;
        }

        public DocUpgradeResources GetUpgradeResources(int index)
        {
            return GetElementFromList(_upgradeResources, index);
        }

        public int GetUpgradeResourcesCount()
        {
            return _upgradeResources.Count;
        }

        public DocParametersTiersHeroesRanks GetParametersTiersHeroesRanks(int index)
        {
            return GetElementFromList(_parametersTiersHeroesRanks, index);
        }

        public int GetParametersTiersHeroesRanksCount()
        {
            return _parametersTiersHeroesRanks.Count;
        }

        public DocUnitStats GetUnitsStats(int index)
        {
            return GetElementFromList(_unitStats, index);
        }

        public int GetUnitsStatsCount()
        {
            return _unitStats.Count;
        }

        /// <summary>
        /// Returns the live inner list for one hero id, clamped like the other getters, so anything
        /// the caller changes in it is seen by later calls.
        /// </summary>
        public List<DocSkillsUpgradeRequisites> GetSkillsUpgradeRequisites(int index)
        {
            return GetElementFromList(_skillsUpgradeRequisites, index);
        }

        /// <summary>
        /// Same bucket lookup as GetSkillsUpgradeRequisites: index is a HeroId, and the live list
        /// of every affinity row for that hero is returned.
        /// </summary>
        public List<DocHeroesAffinity> GetHeroesAffinity(int index)
        {
            return GetElementFromList(_heroesAffinity, index);
        }

        /// <summary>
        /// Entries were expanded to one per stage by ReadDatabaseEnemyHeroes, so position n is
        /// zero-based stage n only when the sheet's ranges cover stages contiguously from 1 in
        /// order.
        /// </summary>
        public DocEnemyHeroes GetEnemyHeroes(int index)
        {
            return GetElementFromList(_enemyHeroes, index);
        }

        public int GetEnemyHeroesCount()
        {
            return _enemyHeroes.Count;
        }

        /// <summary>
        /// Same per-stage expansion as GetEnemyHeroes, applied by ReadDatabaseEnemyPowerups.
        /// </summary>
        public DocEnemyPowerups GetEnemyPowerups(int index)
        {
            return GetElementFromList(_enemyPowerups, index);
        }

        public int GetEnemyPowerupsCount()
        {
            return _enemyPowerups.Count;
        }

        public DocEnemyArmy GetEnemyArmy(int index)
        {
            return GetElementFromList(_enemyArmy, index);
        }

        public int GetEnemyArmyCount()
        {
            return _enemyArmy.Count;
        }

        /// <summary>
        /// Both option lists hold DocIAEnemy rows, but the hero and powerup readers fill different
        /// condition fields; see those readers.
        /// </summary>
        public DocIAEnemy GetIaEnemyUseHeroOptions(int index)
        {
            return GetElementFromList(_iaEnemyUseHeroOptions, index);
        }

        public int GetIaEnemyUseHeroOptionsCount()
        {
            return _iaEnemyUseHeroOptions.Count;
        }

        public DocIAEnemy GetIaEnemyUsePowerupOptions(int index)
        {
            return GetElementFromList(_iaEnemyUsePowerupOptions, index);
        }

        public int GetIaEnemyUsePowerupOptionsCount()
        {
            return _iaEnemyUsePowerupOptions.Count;
        }

        public DocCollectible GetCollectible(int index)
        {
            return GetElementFromList(_collectibles, index);
        }

        public int GetCollectiblesCount()
        {
            return _collectibles.Count;
        }

        #region Metodos_Privados

        /// <summary>
        /// The one signature every worksheet reader matches, letting ReadDataFromCacheWorksheet
        /// wrap any of them in the same try/catch.
        /// </summary>
        private delegate void JsonArrayDataReader(JsonArray jsonArray);

        /// <summary>
        /// PlayerPrefs key under which SaveApplicationVersion stores the running application
        /// version each time LoadData is called.
        /// </summary>
        public static string LAST_APPLICATIONVERSION_PREF_KEY = "LastApplicationVersion";

        /// <summary>
        /// Must be called before LoadData or any getter. Calling it again discards all loaded
        /// tables and attaches one more listener to the spreadsheet, since AddListener adds another
        /// listener on each call.
        /// </summary>
        public void Init(GoogleSpreadsheet gss)
        {
            _buildingLevels = new List<DocBuildingLevel>();                        
            _upgradePerks = new List<DocUpgradePerk>();
            _upgradeResources = new List<DocUpgradeResources>();

            _enemyArmy = new List<DocEnemyArmy>();
            _enemyHeroes = new List<DocEnemyHeroes>();
            _enemyPowerups = new List<DocEnemyPowerups>();
            _iaEnemyUseHeroOptions = new List<DocIAEnemy>();
            _iaEnemyUsePowerupOptions = new List<DocIAEnemy>();
            _unitStats = new List<DocUnitStats>();
            _offerings = new List<DocOffering>();
            _behaviourModifiers = new List<DocBehaviourModifier>();
            _metaSkills = new List<DocMetaSkill>();
            _heroes = new List<DocHero>();
            _heroesAffinity = new List<List<DocHeroesAffinity>>();
            _skillsUpgradeRequisites = new List<List<DocSkillsUpgradeRequisites>>();
            // These holder objects are created once here and afterwards only modified in place by
            // the readers, so references taken from GlobalParameters and the other holder
            // properties stay current across reloads.
            _globalParameters = new DocGlobalParameters();
            _battleRewardCriticalHit = new DocBattleRewardCriticalHit();
            _comboTotem = new DocComboTotem();
            _builderCrowReward = new DocBuilderCrowReward();
            _comboFight = new DocComboFight();

            _gachaRewards = new List<List<DocGachaReward>>();
            _gachas = new List<DocGacha>();

            _parametersTiersHeroesRanks = new List<DocParametersTiersHeroesRanks>();

            _shopGems = new List<DocShopGems>();
            _shopItems = new List<DocShopItems>();
            _collectibles = new List<DocCollectible>();
            _gss = gss;

            // Later version updates from the spreadsheet arrive through this listener and become
            // OnNewDataDownloaded.
            _gss.onNewVersionEvent.AddListener(OnNewVersionEventHandler);
        }

        /// <summary>
        /// The downloaded data passed in is not read here; only the notification is forwarded.
        /// </summary>
        private void OnNewVersionEventHandler(GoogleSpreadsheet.Data data)
        {
            LogDoc("OnNewVersionEventHandler: NEW DATA DOWNLOADED");
            NotifyNewDataDownloaded();
        }

        /// <summary>
        /// On success the tables are parsed and OnLoadDataFinish fires; on failure the error
        /// callback only logs, so the tables keep whatever they held before.
        /// </summary>
        public void LoadData()
        {
            LogDoc("LoadData: Getting Data...");
            _gss.GetData(
                (data) =>
                {
                    LogDoc("LoadData: Finished Getting Data. Version: " + data.version + " Build: " + data.build);
                    // Set before parsing, so listeners of OnLoadDataFinish already see the version
                    // of the data they are reading.
                    _currentDataVersion = data.version + "-" + data.build;
                    // Parsing has to finish before NotifyLoadDataFinish so listeners find the
                    // tables filled when the event arrives.
                    ReadData(data);
                    NotifyLoadDataFinish();
                },
                () =>
                {
                    LogDocError("LoadData: ERROR OBTENIENDO LOS DATOS");
                }
            );

            // Runs as soon as GetData returns, whichever callback fires and whether or not one has
            // fired yet, so it also runs on the error path.
            SaveApplicationVersion();
        }

        /// <summary>
        /// data.sheets is a JSON object keyed by worksheet title, each entry an array of row
        /// objects.
        /// </summary>
        private void ReadData(AlleTro.GoogleSpreadsheet.Data data)
        {
            LogDoc("ReadData: Reading Data...");

            ReadDataFromJsonNode(data.sheets);

            LogDoc("ReadData: Data Read.");
        }

        /// <summary>
        /// Each sheet is parsed independently, so one failing sheet is logged while the others
        /// still load. The names passed here must match the worksheet titles exactly, spaces and
        /// hyphens included.
        /// </summary>
        private void ReadDataFromJsonNode(JsonNode jsonNode)
        {
            ReadDataFromCacheWorksheet(jsonNode, "Building", ReadDatabaseBuilding);


            ReadDataFromCacheWorksheet(jsonNode, "Upgrade Resources", ReadDatabaseUpgradeResources);
            ReadDataFromCacheWorksheet(jsonNode, "Upgrade Perks", ReadDatabaseUpgradePerks);
            ReadDataFromCacheWorksheet(jsonNode, "Enemy - Army", ReadDatabaseEnemyArmy);
            ReadDataFromCacheWorksheet(jsonNode, "EnemyHeroes", ReadDatabaseEnemyHeroes);
            ReadDataFromCacheWorksheet(jsonNode, "EnemyPowerups", ReadDatabaseEnemyPowerups);
            ReadDataFromCacheWorksheet(jsonNode, "HeroesAffinity", ReadDataBaseHeroesAffinity);            
            ReadDataFromCacheWorksheet(jsonNode, "SkillsUpgradeRequisites", ReadDataBaseSkillsUpgradeRequisites);            

            ReadDataFromCacheWorksheet(jsonNode, "IAEnemyUseHeroOptions", ReadDatabaseIAEnemyUseHero);
            ReadDataFromCacheWorksheet(jsonNode, "IAEnemyUsePWOptions", ReadDatabaseIAEnemyUsePowerup);

            // The UnitStats reader takes its target list as a parameter, so a lambda adapts it to
            // JsonArrayDataReader; it appends to _unitStats.
            ReadDataFromCacheWorksheet(jsonNode, "UnitStats", (data) => { ReadDatabaseUnitStats(data, _unitStats); });

            ReadDataFromCacheWorksheet(jsonNode, "Global Parameters", ReadGlobalParameters);
            ReadDataFromCacheWorksheet(jsonNode, "Battle Reward Critical Hit", ReadDatabaseBattleRewardCriticalHit);
            ReadDataFromCacheWorksheet(jsonNode, "Combo - Totem", ReadDatabaseComboTotem);
            ReadDataFromCacheWorksheet(jsonNode, "Builder Crow Reward", ReadDatabaseBuilderCrowReward);
            ReadDataFromCacheWorksheet(jsonNode, "Combo - Fight", ReadDatabaseComboFight);
            ReadDataFromCacheWorksheet(jsonNode, "Offerings", ReadDatabaseOfferings);
            ReadDataFromCacheWorksheet(jsonNode, "Heroes", ReadDatabaseHeroes);

            ReadDataFromCacheWorksheet(jsonNode, "Behaviour Modifiers", ReadDatabaseBehaviourModifiers);
            ReadDataFromCacheWorksheet(jsonNode, "MetaSkills", ReadDatabaseMetaSkills);

            // Reward rows and gacha rows are read as separate tables; they relate only through the
            // GachaId used as the reward bucket index.
            ReadDataFromCacheWorksheet(jsonNode, "GachaRewards", ReadDatabaseGachaRewards);
            ReadDataFromCacheWorksheet(jsonNode, "Gachas", ReadDatabaseGachas);

            ReadDataFromCacheWorksheet(jsonNode, "ShopGems", ReadDatabaseShopGems);
            ReadDataFromCacheWorksheet(jsonNode, "ShopItems", ReadDatabaseShopItems);

            ReadDataFromCacheWorksheet(jsonNode, "ParametersTiersHeroesRank", ReadDatabaseParametersTiersHeroesRank);
            ReadDataFromCacheWorksheet(jsonNode, "Collectibles", ReadDatabaseCollectibles);
        }
                

        /// <summary>
        /// Runs one reader under a catch-all. If the sheet entry is not a JsonArray, the as-cast
        /// yields null and the reader's first Count access throws, which lands here. Any exception
        /// stops that sheet at the failing row while rows added before it stay in place.
        /// </summary>
        private void ReadDataFromCacheWorksheet(JsonNode jsonNode, string worksheetName, JsonArrayDataReader dataReader)
        {
            try
            {
                dataReader(jsonNode[worksheetName] as JsonArray);
                LogDoc("ReadDataFromCache: OK PARSING DATA. Sheet: " + worksheetName);
            }
            catch (Exception e)
            {
                LogDocError("ReadDataFromCache: ERROR PARSING DATA. Sheet: " + worksheetName + "\nMESSAGE:\n" + e.Message + "\nSTACKTRACE:\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// The null check keeps raising the event from throwing when no one has subscribed.
        /// </summary>
        private void NotifyLoadDataFinish()
        {
            if (null != OnLoadDataFinish)
            {
                OnLoadDataFinish();
            }
        }

        private void NotifyNewDataDownloaded()
        {
            if (null != OnNewDataDownloaded)
            {
                OnNewDataDownloaded();
            }
        }

        /// <summary>
        /// Each row names a public property of DocGlobalParameters and gives its value as text. A
        /// CocInt property gets new CocInt(text); otherwise the first parse that succeeds decides
        /// the boxed type: int, then float, then bool, then the raw string. For example "5" is set
        /// as int, "0.5" as float, "true" as bool and "abc" as string, so the property's type has
        /// to accept the value chosen or SetValue throws.
        /// </summary>
        private void ReadGlobalParameters(JsonArray jsonArray)
        {
            for (int i = 0; i < jsonArray.Count; i++)
            {
                JsonObject record = (JsonObject)jsonArray[i];

                var propertyName = (string)record["Name"];
                // Placeholder only so the error log below has something to print if reading the
                // Value cell fails.
                string valueStr = "666";
                try
                {
                    valueStr = (string)record["Value"];

                    // Type.GetProperty(string) is case-sensitive and finds only public properties,
                    // so the Name cell must match the property name exactly.
                    var f = _globalParameters.GetType().GetProperty(propertyName);
                    if (null != f)
                    {
                        if (f.PropertyType == typeof(CocInt))
                        {
                            f.SetValue(_globalParameters, new CocInt(valueStr), null);
                        }
                        else
                        {
                            int valueInt;
                            if (Int32.TryParse(valueStr, out valueInt))
                            {
                                f.SetValue(_globalParameters, valueInt, null);
                            }
                            else
                            {
                                float valueFloat;
                                // float.TryParse without a format provider follows the current
                                // culture's decimal separator.
                                if (float.TryParse(valueStr, out valueFloat))
                                {
                                    f.SetValue(_globalParameters, valueFloat, null);
                                }
                                else
                                {
                                    bool valueBool;
                                    
                                    if (bool.TryParse(valueStr, out valueBool))
                                    {
                                        f.SetValue(_globalParameters, valueBool, null);
                                    }
                                    else
                                    {
                                        f.SetValue(_globalParameters, valueStr, null);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Unknown names are logged and skipped, and the loop moves on to the next
                        // row.
                        LogDocError("Variable global " + propertyName + " no encontrada. Ignorando.");
                    }
                }
                catch (Exception e)
                {
                    LogDocError("Error asignando parametro global: " + (string)record["Name"] + ". El valor en string es " + valueStr + ". Excepción: " + e.Message + ". StackTrace: " + e.StackTrace);
                    // Rethrowing ends the sheet: later rows are not applied, and
                    // ReadDataFromCacheWorksheet logs the same exception again.
                    throw e;
                }
            }
        }

        /// <summary>
        /// Same name/value scheme as ReadGlobalParameters but integers only; a value that does not
        /// parse as Int32 is skipped without a log and the property keeps its previous value.
        /// </summary>
        private void ReadDatabaseBattleRewardCriticalHit(JsonArray jsonArray)
        {
            for (int i = 0; i < jsonArray.Count; i++)
            {
                JsonObject record = (JsonObject)jsonArray[i];

                var propertyName = (string)record["Name"];
                string valueStr = "666";
                try
                {
                    valueStr = (string)record["Value"];

                    var f = _battleRewardCriticalHit.GetType().GetProperty(propertyName);
                    if (null != f)
                    {                        
                        int valueInt;
                        if (Int32.TryParse(valueStr, out valueInt))
                        {
                            f.SetValue(_battleRewardCriticalHit, valueInt, null);
                        }                                          
                    }
                    else
                    {
                        LogDocError("Variable " + propertyName + " no encontrada. Ignorando.");
                    }
                }
                catch (Exception e)
                {
                    LogDocError("Error asignando parametro: " + (string)record["Name"] + ". El valor en string es " + valueStr + ". Excepción: " + e.Message + ". StackTrace: " + e.StackTrace);
                    throw e;
                }
            }
        }
        
        /// <summary>
        /// A new list is built on each read, so row order becomes the index order used by
        /// GetUpgradeResources. The CocInt fields come from text cells through an explicit
        /// string-to-CocInt conversion, while the float fields come from numeric cells.
        /// </summary>
        private void ReadDatabaseUpgradeResources(JsonArray database)
        {
            _upgradeResources = new List<DocUpgradeResources>();

            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];
                DocUpgradeResources docStuff = new DocUpgradeResources();
                try
                {
                    docStuff.Index = (int)record["Index"];
                    docStuff.Name = (string)record["Name"];
                    docStuff.BaseC1 = (CocInt)(string)record["BaseC1"];
                    docStuff.MultFactorC1 = (CocInt)(string)record["MultFactorC1"];
                    docStuff.StartingCostC1 = (CocInt)(string)record["StartingCostC1"];
                    docStuff.MultCostFactorC1 = (float)record["MultCostFactorC1"];
                    docStuff.StartingCostC2 = (CocInt)(string)record["StartingCostC2"];
                    docStuff.MultCostFactorC2 = (float)record["MultCostFactorC2"];

                }
                catch (Exception e)
                {
                    throw e;
                }

                _upgradeResources.Add(docStuff);
            }
        }

        /// <summary>
        /// A PerkType that fails to parse is only logged: the row is still added with the enum's
        /// default value, and the remaining fields of the row are still read.
        /// </summary>
        private void ReadDatabaseUpgradePerks(JsonArray database)
        {
            _upgradePerks = new List<DocUpgradePerk>();

            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];
                DocUpgradePerk docStuff = new DocUpgradePerk();
                try
                {
                    docStuff.RequiredUpgradeLevel = (int)record["RequiredUpgradeLevel"];
                    docStuff.FactorCost = (float)record["FactorCost"];
                    try
                    {
                        // Enum.Parse here is case-sensitive and accepts either a member name or
                        // numeric text.
                        docStuff.PerkType = (EconomyManager.PerkTypes)Enum.Parse(typeof(EconomyManager.PerkTypes), (string)record["PerkType"]);
                    }
                    catch(Exception)
                    {
                        LogDocError("Error parseando Enum de PERK TYPES!");                        
                    }
                                        
                    docStuff.SubType = (int)record["SubType"];
                    docStuff.ModifierValue = (float)record["ModifierValue"];                    
                    docStuff.Description = (string)record["Description"];
                    
                }
                catch (Exception e)
                {
                    throw e;
                }

                _upgradePerks.Add(docStuff);
            }
        }

        /// <summary>
        /// The list is rebuilt on each read; position in it is the row's position in the sheet.
        /// </summary>
        private void ReadDatabaseBuilding(JsonArray database)
        {
            _buildingLevels = new List<DocBuildingLevel>();
            
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];
                DocBuildingLevel docStuff = new DocBuildingLevel();
                try
                {
                    docStuff.ProdResource1 = (CocInt)(string)record["ProdResource1"];
                    docStuff.Level = (int)record["Level"];
                }
                catch (Exception e)
                {
                    throw e;
                }

                _buildingLevels.Add(docStuff);
            }
        }
                
        /// <summary>
        /// Appends to the list it is given and never clears it, so each further load adds its rows
        /// after the rows of earlier loads.
        /// </summary>
        private void ReadDatabaseUnitStats(JsonArray database, List<DocUnitStats> unitStats)
        {
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];
                DocUnitStats docStuff = new DocUnitStats();
                try
                {
                    docStuff.Damage = (float)record["Damage"];
                    docStuff.Hp = (float)record["Hp"];
                }
                catch (Exception e)
                {
                    throw e;
                }

                unitStats.Add(docStuff);
            }
        }

        /// <summary>
        /// The Stage column is only stored; GetEnemyArmy looks entries up by row position.
        /// </summary>
        private void ReadDatabaseEnemyArmy(JsonArray database)
        {
            _enemyArmy = new List<DocEnemyArmy>();
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];                
                DocEnemyArmy docStuff = new DocEnemyArmy();
                try
                {
                    docStuff.Stage = (int)record["Stage"];
                    docStuff.EnemyLevel = (int)record["EnemyLevel"];
                    docStuff.EnemyAmount = (int)record["EnemyAmount"];
                    docStuff.Ratio_A = (float)record["Ratio_A"];
                    docStuff.Ratio_B = (float)record["Ratio_B"];
                    docStuff.Ratio_C = (float)record["Ratio_C"];
                    docStuff.Reward = (CocInt)(string)record["Reward"];
                    // These column keys must match the sheet headers character for character,
                    // including their spelling.
                    docStuff.IAEnemeyUseHeroOption = (int)record["IAEnemeyUseHeroOption"];
                    docStuff.IAEnemeyUsePowerupOption = (int)record["IAEnemeyUsePowerupOption"];
                }
                catch (Exception e)
                {
                    throw e;
                }
                _enemyArmy.Add(docStuff);
            }
        }

        /// <summary>
        /// Expands each row that covers a stage range into one entry per stage, converted to
        /// zero-based. For example StageIni 3 and StageEnd 5 produce entries for Stage 2, 3 and 4,
        /// all with the same heroes, level and ranks.
        /// </summary>
        private void ReadDatabaseEnemyHeroes(JsonArray database)
        {
            var stageIniKey = "StageIni";
            var stageEndKey = "StageEnd";
            var enemyHeroesKey = "Heroes";
            var enemyLevelKey = "Level";
            var enemyRanksKey = "Ranks";

            _enemyHeroes = new List<DocEnemyHeroes>();
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                var stageIni = (int)record[stageIniKey];
                var stageEnd = (int)record[stageEndKey];
                // -1 in StageEnd marks a row that covers only StageIni.
                if (stageEnd == -1)
                {
                    stageEnd = stageIni;
                }

                // The sheet counts stages from 1 and the stored Stage values count from 0.
                stageIni--;
                stageEnd--;
                // When StageEnd is below StageIni (and is not -1), the loop body never runs and
                // the row adds nothing.
                for (int stage = stageIni; stage <= stageEnd; stage++)
                {
                    DocEnemyHeroes docEnemyHeroes = new DocEnemyHeroes();
                    try
                    {
                        docEnemyHeroes.Stage = stage;
                        // Heroes, Level and Ranks cells hold JSON text, e.g. "[1,4]" for an array;
                        // they are parsed again for every stage, so each expanded entry gets its
                        // own arrays.
                        docEnemyHeroes.Heroes = (int[])JSON.Deserialize<int[]>((string)record[enemyHeroesKey]);
                        docEnemyHeroes.Level = (int)JSON.Deserialize<int>((string)record[enemyLevelKey]);
                        docEnemyHeroes.Ranks = (int[])JSON.Deserialize<int[]>((string)record[enemyRanksKey]);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                    _enemyHeroes.Add(docEnemyHeroes);
                }
                
            }
        }

        /// <summary>
        /// Same stage-range expansion as ReadDatabaseEnemyHeroes: -1 in StageEnd means a single
        /// stage, stages become zero-based, and the Powerups JSON text is parsed once per stage.
        /// </summary>
        private void ReadDatabaseEnemyPowerups(JsonArray database)
        {
            _enemyPowerups = new List<DocEnemyPowerups>();
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                var stageIni = (int)record["StageIni"];
                var stageEnd = (int)record["StageEnd"];
                if (stageEnd == -1)
                {
                    stageEnd = stageIni;
                }

                stageIni--;
                stageEnd--;
                for (int stage = stageIni; stage <= stageEnd; stage++)
                {
                    DocEnemyPowerups docEnemyPw = new DocEnemyPowerups();
                    try
                    {
                        docEnemyPw.Stage = stage;
                        docEnemyPw.Powerups = (int[])JSON.Deserialize<int[]>((string)record["Powerups"]);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                    _enemyPowerups.Add(docEnemyPw);
                }
            }
        }

        /// <summary>
        /// Flag columns are text and only the exact string "Si" gives true; any other value,
        /// including a different letter case, gives false.
        /// </summary>
        private void ReadDatabaseIAEnemyUseHero(JsonArray database)
        {
            _iaEnemyUseHeroOptions = new List<DocIAEnemy>();
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];
                                
                DocIAEnemy docIAEnemy = new DocIAEnemy();
                try
                {
                    docIAEnemy.Enable = (((string)record["Enable"] == "Si") ? true : false);
                    docIAEnemy.MinTimeToEnable = (float)record["MinTimeToEnable"];
                    docIAEnemy.CoolDownToEnable = (float)record["CoolDownToEnable"];
                    docIAEnemy.TimeSinceBattleStartCondition = (float)record["TimeSinceBattleStartCondition"];
                    docIAEnemy.TimeSinceCondition = (float)record["TimeSinceCondition"];
                    docIAEnemy.AllyHeroSpawnedCondition = (((string)record["AllyHeroSpawnedCondition"] == "Si") ? true : false);
                    docIAEnemy.AllyReachedOffensiveAreaCondition = (((string)record["AllyReachedOffensiveAreaCondition"] == "Si") ? true : false);
                    docIAEnemy.EnemyReachedOffensiveAreaCondition = (((string)record["EnemyReachedOffensiveAreaCondition"] == "Si") ? true : false);
                    docIAEnemy.EnemyHeroDiedCondition = (((string)record["EnemyHeroDiedCondition"] == "Si") ? true : false);
                }
                catch (Exception e)
                {
                    throw e;
                }
                _iaEnemyUseHeroOptions.Add(docIAEnemy);
            }
        }

        /// <summary>
        /// Mirrors the hero-option reader but fills AllyPWSpawnedCondition instead of
        /// AllyHeroSpawnedCondition and reads no EnemyHeroDiedCondition, so those fields keep their
        /// defaults in these rows.
        /// </summary>
        private void ReadDatabaseIAEnemyUsePowerup(JsonArray database)
        {
            _iaEnemyUsePowerupOptions = new List<DocIAEnemy>();
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                DocIAEnemy docIAEnemy = new DocIAEnemy();
                try
                {
                    docIAEnemy.Enable = (((string)record["Enable"] == "Si") ? true : false);
                    docIAEnemy.MinTimeToEnable = (float)record["MinTimeToEnable"];
                    docIAEnemy.CoolDownToEnable = (float)record["CoolDownToEnable"];
                    docIAEnemy.TimeSinceBattleStartCondition = (float)record["TimeSinceBattleStartCondition"];
                    docIAEnemy.TimeSinceCondition = (float)record["TimeSinceCondition"];
                    docIAEnemy.AllyPWSpawnedCondition = (((string)record["AllyPWSpawnedCondition"] == "Si") ? true: false);
                    docIAEnemy.AllyReachedOffensiveAreaCondition = (((string)record["AllyReachedOffensiveAreaCondition"] == "Si") ? true : false);
                    docIAEnemy.EnemyReachedOffensiveAreaCondition = (((string)record["EnemyReachedOffensiveAreaCondition"] == "Si") ? true : false);
                }
                catch (Exception e)
                {
                    throw e;
                }
                _iaEnemyUsePowerupOptions.Add(docIAEnemy);
            }
        }
        
        /// <summary>
        /// The Combos array is replaced on each read and sized to the row count, so array position
        /// equals row order. StepTime comes from the StepTimeOut column and StepTaps is parsed from
        /// JSON text.
        /// </summary>
        private void ReadDatabaseComboTotem(JsonArray database)
        {
            _comboTotem.Combos = new DocComboTotem.ComboTotem[database.Count];
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                _comboTotem.Combos[i] = new DocComboTotem.ComboTotem();
                try
                {
                    _comboTotem.Combos[i].StepTime = (float)record["StepTimeOut"];
                    _comboTotem.Combos[i].StepTaps = (int[])JSON.Deserialize<int[]>((string)record["StepTaps"]);
                    _comboTotem.Combos[i].Resource1Multiplier = (float)record["Resource1Multiplier"];
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        
        /// <summary>
        /// Every row writes the same three fields, so with several rows the last one wins and with
        /// no rows the earlier values stay.
        /// </summary>
        private void ReadDatabaseBuilderCrowReward(JsonArray database)
        {
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];
                
                try
                {
                    _builderCrowReward.MinTimeInSeconds = (float)record["MinTimeInSeconds"];
                    _builderCrowReward.MaxTimeInSeconds = (float)record["MaxTimeInSeconds"];
                    _builderCrowReward.StageRewardPercentage = (float)record["StageRewardPercentage"];
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }


        /// <summary>
        /// Like the totem combos: the array is rebuilt and sized to the row count, and
        /// AlliesPerSpawn and EnemiesPerSpawn come from the AlliesPerGroup and EnemiesPerGroup
        /// columns.
        /// </summary>
        private void ReadDatabaseComboFight(JsonArray database)
        {
            _comboFight.Combos = new DocComboFight.ComboFight[database.Count];
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                _comboFight.Combos[i] = new DocComboFight.ComboFight();
                try
                {
                    _comboFight.Combos[i].StepTime = (float)record["StepTimeOut"];
                    _comboFight.Combos[i].StepTaps = (int[])JSON.Deserialize<int[]>((string)record["StepTaps"]);
                    _comboFight.Combos[i].AlliesPerSpawn = (int)record["AlliesPerGroup"];
                    _comboFight.Combos[i].EnemiesPerSpawn = (int)record["EnemiesPerGroup"];
                    
                    Color Col;
                    // TryParseHtmlString accepts forms such as "#RRGGBB"; when the cell does not
                    // parse, ColorBar keeps the value it had in the freshly created ComboFight.
                    if (ColorUtility.TryParseHtmlString((string)record["ColorBar"], out Col))
                    {
                        _comboFight.Combos[i].ColorBar = Col;
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        
        /// <summary>
        /// No per-row try here: a bad cell throws straight to ReadDataFromCacheWorksheet, leaving
        /// _offerings holding the rows read before it.
        /// </summary>
        private void ReadDatabaseOfferings(JsonArray database)
        {
            _offerings = new List<DocOffering>();

            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                var docItem = new DocOffering();
       
                docItem.OfferKind = (int)record["OfferKind"];
                docItem.Probability = (float)record["Probability"];
                docItem.Enable2x = (int)record["Enable2x"];
                docItem.Probability2x = (float)record["Probability2x"];
                docItem.Val = (float)record["Val"];
                docItem.Time = (float)record["Time"];
                docItem.Val2x = (float)record["Val2x"];
                docItem.Time2x = (float)record["Time2x"];
                docItem.Description = (string)record["Description"];
 
                _offerings.Add(docItem);
            }
        }
        
        /// <summary>
        /// The list is rebuilt on each read. IsPremium, Tier and Weight are JSON text cells parsed
        /// as integers, and IsPremium is true only when its value is 1.
        /// </summary>
        private void ReadDatabaseHeroes(JsonArray database)
        {
            _heroes = new List<DocHero>();

            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                var docItem = new DocHero();
                docItem.Id = (int)record["Id"];
                docItem.Name = (string)record["Name"];
                docItem.Arquetype = (int)record["Arquetype"];

                docItem.Skill1 = (int)record["Skill1"];
                docItem.Skill1Type = (int)record["Skill1Type"];
                docItem.Skill2 = (int)record["Skill2"];
                docItem.Skill2Type = (int)record["Skill2Type"];
                docItem.Skill3 = (int)record["Skill3"];
                docItem.Skill3Type = (int)record["Skill3Type"];

                docItem.IsPremium = (JSON.Deserialize<int>((string)record["IsPremium"]) == 1);
                docItem.Tier = (int)JSON.Deserialize<int>((string)record["Tier"]);
                docItem.Weight = (int)JSON.Deserialize<int>((string)record["Weight"]);

                _heroes.Add(docItem);
            }
        }
        
        /// <summary>
        /// ValueFunctionals holds a JSON array as text, e.g. "[0.5,2]", parsed into a float array.
        /// </summary>
        private void ReadDatabaseBehaviourModifiers(JsonArray database)
        {
            _behaviourModifiers = new List<DocBehaviourModifier>();

            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                var docItem = new DocBehaviourModifier();
                docItem.Id = (int)record["Id"];
                docItem.Type = (string)record["Type"];
                docItem.ValueFunctionals = (float[])JSON.Deserialize<float[]>((string)record["ValueFunctionals"]);
                
                _behaviourModifiers.Add(docItem);
            }
        }
        
        /// <summary>
        /// Values and Prices are JSON array text; Prices are deserialized straight into CocInt
        /// elements.
        /// </summary>
        private void ReadDatabaseMetaSkills(JsonArray database)
        {
            _metaSkills = new List<DocMetaSkill>();

            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                var docItem = new DocMetaSkill();
                docItem.Id = (int)record["Id"];
                docItem.Type = (string)record["Type"];
                docItem.Dependency = (int)record["Dependency"];
                docItem.Values = (float[])JSON.Deserialize<float[]>((string)record["Values"]);
                docItem.Prices = (CocInt[])JSON.Deserialize<CocInt[]>((string)record["Prices"]);

                _metaSkills.Add(docItem);
            }
        }

        /// <summary>
        /// Groups rows by GachaId, growing the outer list with empty buckets as needed. For example
        /// a first row with GachaId 2 on an empty list creates buckets 0, 1 and 2 and lands in
        /// bucket 2. A negative GachaId skips the padding, and the indexer then throws, ending the
        /// sheet.
        /// </summary>
        private void ReadDatabaseGachaRewards(JsonArray database)
        {
            _gachaRewards = new List<List<DocGachaReward>>();
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                DocGachaReward docGachaReward = new DocGachaReward();
                try
                {
                    docGachaReward.GachaId = (int)record["GachaId"];
                    docGachaReward.RewardId = (int)record["RewardId"];
                    docGachaReward.Type = (int)record["Type"];
                    docGachaReward.SubType = (int)record["SubType"];
                    docGachaReward.Rarity = (int)record["Rarity"];
                    docGachaReward.Count = (int)record["Count"];
                    docGachaReward.Weight = (int)record["Weight"];
                    

                }
                catch (Exception e)
                {
                    throw e;
                }

                while (docGachaReward.GachaId >= _gachaRewards.Count)
                {
                    _gachaRewards.Add(new List<DocGachaReward>());
                }

                _gachaRewards[docGachaReward.GachaId].Add(docGachaReward);
            }
        }
        
        /// <summary>
        /// Rows are kept in sheet order and GetGacha indexes by position; the GachaId column is
        /// stored but not used for the lookup.
        /// </summary>
        private void ReadDatabaseGachas(JsonArray database)
        {
            _gachas = new List<DocGacha>();

            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                DocGacha docGacha = new DocGacha();
                try
                {
                    docGacha.GachaId = (int)record["GachaId"];
                    docGacha.AnalName = (string)record["AnalName"];                    
                    docGacha.Currency = (int)record["Currency"];
                    docGacha.Price = (CocInt)(string)record["Price"];
                    // PriceFactors and MultipleRewards are JSON text cells, e.g. "[1,0.9]" and
                    // "[[1,2],[3]]".
                    docGacha.PriceFactors = (List<float>)JSON.Deserialize<List<float>>((string)record["PriceFactors"]);
                    docGacha.MinutesCooldown = (int)record["MinutesCooldown"];
                    docGacha.Multiple = (int)record["Multiple"];
                    docGacha.IconIndex = (int)record["IconIndex"];
                    docGacha.MultipleRewards = (List<List<int>>)JSON.Deserialize<List<List<int>>>((string)record["MultipleRewards"]);                    
                    docGacha.LocName = (int)record["LocName"];
                    docGacha.LocDescription = (int)record["LocDescription"];
                    docGacha.LocBonus = (int)record["LocBonus"];
                }
                catch (Exception e)
                {
                    throw e;
                }

                _gachas.Add(docGacha);
            }
        }

        /// <summary>
        /// Every column is a JSON array in text. Because Add sits inside the try, a row is either
        /// added with all its arrays parsed or not added at all.
        /// </summary>
        private void ReadDatabaseParametersTiersHeroesRank(JsonArray database)
        {
            _parametersTiersHeroesRanks = new List<DocParametersTiersHeroesRanks>();

            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                DocParametersTiersHeroesRanks docParameters = new DocParametersTiersHeroesRanks();
                try
                {
                    docParameters.HealthStarting = (float[])JSON.Deserialize<float[]>((string)record["HealthStarting"]);
                    docParameters.HealthFactor = (float[])JSON.Deserialize<float[]>((string)record["HealthFactor"]);
                    docParameters.HealthExp = (float[])JSON.Deserialize<float[]>((string)record["HealthExp"]);
                    docParameters.DamageStarting = (float[])JSON.Deserialize<float[]>((string)record["DamageStarting"]);
                    docParameters.DamageFactor = (float[])JSON.Deserialize<float[]>((string)record["DamageFactor"]);
                    docParameters.DamageExp = (float[])JSON.Deserialize<float[]>((string)record["DamageExp"]);
                    docParameters.ExperiencePointsFactor = (int[])JSON.Deserialize<int[]>((string)record["ExperiencePointsFactor"]);
                    docParameters.ExperiencePointsGoal = (int[])JSON.Deserialize<int[]>((string)record["ExperiencePointsGoal"]);
                    docParameters.TimeReviveStarting = (float[])JSON.Deserialize<float[]>((string)record["TimeReviveStarting"]);
                    docParameters.TimeReviveFactor = (float[])JSON.Deserialize<float[]>((string)record["TimeReviveFactor"]);
                    docParameters.TimeAddLifeStarting = (float[])JSON.Deserialize<float[]>((string)record["TimeAddLifeStarting"]);
                    docParameters.TimeAddLifeFactor = (float[])JSON.Deserialize<float[]>((string)record["TimeAddLifeFactor"]);
                    _parametersTiersHeroesRanks.Add(docParameters);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Appends into the buckets Init created rather than resetting them, bucketing by HeroId
        /// with empty-list padding. The ModifierId cell is kept as text in PowerUpName, and
        /// ModifierId gets its integer value when it parses, otherwise -1: "12" gives 12, "abc"
        /// gives -1.
        /// </summary>
        private void ReadDataBaseHeroesAffinity(JsonArray database)
        {
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                DocHeroesAffinity docHeroesAffinity = new DocHeroesAffinity();
                try
                {
                    docHeroesAffinity.HeroId = (int)record["HeroId"];
                    docHeroesAffinity.AffinityWith = (int)record["AffinityWith"];
                    docHeroesAffinity.PowerUpName = (string)record["ModifierId"];
                    int i2 = 0;

                    if (Int32.TryParse(docHeroesAffinity.PowerUpName, out i2))
                    {
                        docHeroesAffinity.ModifierId = i2;
                    }
                    else
                    {
                        docHeroesAffinity.ModifierId = -1;                        
                    }
                    
                    docHeroesAffinity.Values = (float[])JSON.Deserialize<float[]>((string)record["Values"]);
                }
                catch (Exception e)
                {
                    throw e;
                }

                while (docHeroesAffinity.HeroId >= _heroesAffinity.Count)
                {
                    _heroesAffinity.Add(new List<DocHeroesAffinity>());
                }

                _heroesAffinity[docHeroesAffinity.HeroId].Add(docHeroesAffinity);
            }
        }

        /// <summary>
        /// Same HeroId bucketing and appending as the affinity reader. CollectableItems and Amounts
        /// are separate JSON arrays read from text cells.
        /// </summary>
        private void ReadDataBaseSkillsUpgradeRequisites(JsonArray database)
        {
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                DocSkillsUpgradeRequisites docSkillsUpgradeRequisites = new DocSkillsUpgradeRequisites();
                try
                {
                    docSkillsUpgradeRequisites.HeroId = (int)record["HeroId"];
                    docSkillsUpgradeRequisites.HeroRarity = (int)record["HeroRarity"];
                    docSkillsUpgradeRequisites.Skill = (int)record["Skill"];
                    docSkillsUpgradeRequisites.CollectableItems = (string[])JSON.Deserialize<string[]>((string)record["CollectableItems"]);
                    docSkillsUpgradeRequisites.Amounts = (int[])JSON.Deserialize<int[]>((string)record["Amounts"]);
                }
                catch (Exception e)
                {
                    throw e;
                }

                while (docSkillsUpgradeRequisites.HeroId >= _skillsUpgradeRequisites.Count)
                {
                    _skillsUpgradeRequisites.Add(new List<DocSkillsUpgradeRequisites>());
                }

                _skillsUpgradeRequisites[docSkillsUpgradeRequisites.HeroId].Add(docSkillsUpgradeRequisites);

            }
        }

        /// <summary>
        /// Appends to the list from Init. Deal flags are true only when the cell text is exactly
        /// "VERDADERO"; any other text gives false.
        /// </summary>
        private void ReadDatabaseShopGems(JsonArray database)
        {            
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                DocShopGems item = new DocShopGems();

                try
                {
                    item.Id = (int)record["Id"];
                    item.Quantity = (CocInt)(string)record["Quantity"];
                                      
                    if ((string)record["DealGemEnabled"] == "VERDADERO")
                    {
                        item.DealGemEnabled = true;
                    }
                    else
                    {
                        item.DealGemEnabled = false;
                    }
                    item.DealGemDurationTime = (int)record["DealGemDurationTime"];
                    item.DealGemWaitTime = (int)record["DealGemWaitTime"];
                    item.DealGemWaitTimeFirstTime = (int)record["DealGemWaitTimeFirstTime"];
                    item.DealGemExtraGemsPercent = (float)record["DealGemExtraGemsPercent"];

                    if ((string)record["DealHeroEnabled"] == "VERDADERO")
                    {
                        item.DealHeroEnabled = true;
                    }
                    else
                    {
                        item.DealHeroEnabled = false;
                    }                    
                    item.DealHeroIndexHero = (int)record["DealHeroIndexHero"];
                    item.DealHeroCopiesHero = (int)record["DealHeroCopiesHero"];
                    item.DealHeroRarity = (int)record["DealHeroRarity"];
                }
                catch (Exception e)
                {
                    throw e;
                }

                _shopGems.Add(item);
            }
        }

        /// <summary>
        /// Appends like the gem reader. Quantity and DealQuantity are plain ints, while Price and
        /// DealPrice are CocInt built from text, and DealEnabled uses the same "VERDADERO" check.
        /// </summary>
        private void ReadDatabaseShopItems(JsonArray database)
        {
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                DocShopItems item = new DocShopItems();

                try
                {
                    item.Id = (int)record["Id"];
                    item.Quantity = (int)record["Quantity"];
                    item.Price = (CocInt)(string)record["Price"];
                    item.Name = (string)record["Name"];

                    if ((string)record["DealEnabled"] == "VERDADERO")
                    {
                        item.DealEnabled = true;
                    }
                    else
                    {
                        item.DealEnabled = false;
                    }
                    item.DealDurationTime = (int)record["DealDurationTime"];
                    item.DealWaitTime = (int)record["DealWaitTime"];
                    item.DealWaitTimeFirstTime = (int)record["DealWaitTimeFirstTime"];
                    item.DealPrice = (CocInt)(string)record["DealPrice"];
                    item.DealQuantity = (int)record["DealQuantity"];
                }
                catch (Exception e)
                {
                    throw e;
                }

                _shopItems.Add(item);
            }
        }

        /// <summary>
        /// Appends Id, Name and Rarity per row to the list Init created; the row position is what
        /// GetCollectible indexes.
        /// </summary>
        private void ReadDatabaseCollectibles(JsonArray database)
        {
            for (int i = 0; i < database.Count; i++)
            {
                var record = database[i];

                DocCollectible item = new DocCollectible();

                try
                {                    
                    item.Id = (int)record["Id"];
                    item.Name = (string)record["Name"];
                    item.Rarity = (int)record["Rarity"];                    
                }
                catch (Exception e)
                {
                    throw e;
                }

                _collectibles.Add(item);
            }
        }



        /// <summary>
        /// Recibe un jsonArray, castea con el ToJsonString() a un string y lo parseó a un tipo T
        /// </summary>        
        private void ReadDatabaseStuff<T>(JsonArray database, List<T> _list)
        {
            // Each row is written back out as JSON text and deserialized as T, so T's members must
            // match the column headers for their values to be filled.
            for (int i = 0; i < database.Count; i++)
            {
                // The cast throws InvalidCastException for any row that is not a JSON object.
                var record = (JsonObject)database[i];

                T docStuff = JSON.Deserialize<T>((string)record.ToJsonString());

                _list.Add(docStuff);
            }
        }

        /// <summary>
        /// The three log helpers differ only in severity and prefix every message with the class
        /// name so it can be filtered in the console.
        /// </summary>
        private void LogDoc(string message)
        {
            Debug.Log("DocumentManager: " + message);
        }

        private void LogDocWarning(string message)
        {
            Debug.LogWarning("DocumentManager: " + message);
        }

        private void LogDocError(string message)
        {
            Debug.LogError("DocumentManager: " + message);
        }

        private void DownloadResources(GoogleSpreadsheet gss)
        {

        }
                
        /// <summary>
        /// Clamps only the upper end: an index at or past Count returns the last element, e.g.
        /// Count 4 and index 9 give element 3. An empty list makes Count - 1 equal -1, and a
        /// negative index goes straight to the indexer, so both of those cases throw.
        /// </summary>
        private T GetElementFromList<T>(IList<T> list, int index)
        {
            if (index >= list.Count)
            {
                return list[list.Count - 1];
            }

            return list[index];
        }

        /// <summary>
        /// Application.version is the player's version string from the build settings.
        /// </summary>
        private void SaveApplicationVersion()
        {
            PlayerPrefs.SetString(LAST_APPLICATIONVERSION_PREF_KEY, Application.version);
        }

        /// <summary>
        /// PlayerPrefs returns the given default, an empty string, when the key has never been
        /// saved.
        /// </summary>
        private string GetSavedApplicationVersion()
        {
            return PlayerPrefs.GetString(LAST_APPLICATIONVERSION_PREF_KEY, string.Empty);
        }


        #endregion
    }
}
