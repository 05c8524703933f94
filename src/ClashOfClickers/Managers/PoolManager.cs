/*
 * Builds and owns object pools and per-battle hero instances for the game. Init starts a coroutine
 * that creates a parent hierarchy, fills one Pool per configured PoolData entry across several
 * frames while raising step events, then maps hero prefabs and raises OnPoolInitialized.
 * GetFreeObj and GetObjById read the dictionary that coroutine fills, so they need it to have run
 * first. InstantiateHeroesForFight creates ally and enemy hero objects keyed by id, GetHeroInGame
 * looks them up, and RemoveAllHeroes destroys them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TaldeNor.DesignPatterns;
using ClashOfClickers.Pooling;

namespace ClashOfClickers.Managers
{
    public class PoolManager : Singleton<PoolManager>
    {
        #region Types
        /// <summary>
        /// Each value is cast to int and used as the key of the hero prefab dictionaries and as the
        /// key passed to HeroesManager.GetArquetype.
        /// </summary>
        public enum HeroType
        {
            BERSERKER,
            FREYJA,
            GIANT_FIRE,
            GIANT_ICE,
            ODIN,
            VALKYRIA,
            BERSERKERGOLD,
            FREYJAGOLD,
            GIANT_FIREGOLD,
            GIANT_ICEGOLD,
            ODINGOLD,
            VALKYRIAGOLD
        }

        public enum Army
        {
            ALLY,
            ENEMY
        }

        /// <summary>
        /// One inspector entry: every prefab listed here is instantiated `amount` times into the
        /// pool for `type`.
        /// </summary>
        [System.Serializable]
        public class PoolData
        {
            [System.Serializable]
            public class PrefabData
            {
                public GameObject prefab;
                public int amount;
            }

            public PoolObjType type;
            public List<PrefabData> prefabs;

            /// <summary>
            /// Sums the amounts of all prefab entries, e.g. two entries of 5 and 3 give 8.
            /// </summary>
            public int TotalAmount
            {
                get
                {
                    int total = 0;

                    for (int i = 0; i < prefabs.Count; i++)
                    {
                        total += prefabs[i].amount;
                    }

                    return total;
                }
            }
        }

        [System.Serializable]
        public class HeroData
        {
            [SerializeField]
            HeroType _type;

            [SerializeField]
            GameObject _prefab;

            public HeroType TypeHero
            {
                get
                {
                    return _type;
                }
            }

            public GameObject Prefab
            {
                get
                {
                    return _prefab;
                }
            }
        }
        #endregion

        #region Unity
        public List<PoolData> poolList;
        public List<HeroData> heroList;
        #endregion

        #region Private
        /// <summary>
        /// Filled by InitializeAll; it stays null until then, so pool lookups made before Init has
        /// run throw.
        /// </summary>
        private Dictionary<PoolObjType, Pool> _poolsByType;
        /// <summary>
        /// One parent Transform per PoolObjType name, under the PoolRoot object; FillPool parents
        /// new instances here.
        /// </summary>
        private Dictionary<PoolObjType, Transform> _poolsByTransform;
        public Dictionary< PoolObjType, Transform> PoolsByTransform
        {
        	get{
        		return _poolsByTransform;
        	}
        }

        private GameObject _poolRoot;
        private Dictionary<int, GameObject> _heroesAllyPrefabsDic;
        private Dictionary<int, GameObject> _heroesEnemyPrefabsDic;
        private Dictionary<int, Transform> _allyHeroesInGame;
        private Dictionary<int, Transform> _enemyHeroesInGame;

        /// <summary>
        /// Spawn position for pooled and hero objects; they are also deactivated right after being
        /// instantiated.
        /// </summary>
        private readonly Vector3 _defaultPos = new Vector3(-1000, -1000, -1000);
        private readonly Quaternion _defaultRot = Quaternion.identity;

        private GameObject _heroesAllyRoot;
        public GameObject HeroesAllyRoot
        {
        	get{
        		return _heroesAllyRoot;
        	}
        }
        private GameObject _heroesEnemyRoot;
        public GameObject HeroesEnemyRoot
        {
        	get{
        		return _heroesEnemyRoot;
        	}
        }
        /// <summary>
        /// Runs from 0 to 1 during InitializeAll; 1 means loading is finished.
        /// </summary>
        private float _loadingProgress;

        
        private DepthReorder _depthReorder;
        
        public DepthReorder DepthReorder
        {
        	get{
        		return _depthReorder;
        	}
        }
        #endregion		

		#region Events
		public delegate void PoolManagerStateEventHandler(PoolManager sender, System.EventArgs e);
		public delegate void PoolManagerStepEventHandler(PoolManager sender, System.EventArgs e);

		public event PoolManagerStateEventHandler OnPoolInitialized;
		public event PoolManagerStepEventHandler OnPoolLoadingStepFinished;
		
		#endregion

		#region Events Methods
		/// <summary>
		/// Both notify methods check for subscribers first, because invoking an event with no
		/// handlers would throw.
		/// </summary>
		public void NotifyPoolInitialized(PoolManager sender)
		{
			if(OnPoolInitialized != null)
			{
				OnPoolInitialized(sender, EventArgs.Empty);
			}
		}

		public void NotifyPoolLoadingStepFinished(PoolManager sender)
		{
			if(OnPoolLoadingStepFinished != null)
			{
				OnPoolLoadingStepFinished(sender, EventArgs.Empty);
			}
		}
		#endregion

		#region Unity Methods
        /// <summary>
        /// Returns straight away; results are ready only after OnPoolInitialized fires or
        /// LoadingFinished returns true.
        /// </summary>
        public void Init()
        {
        	StartCoroutine(InitializeAll());
        }
        #endregion


        #region Interface
        /// <summary>
        /// When the pool has no free object, the pool grows by one instance instead of returning
        /// null. Null comes back only when no pool exists for the type, or when it cannot grow.
        /// </summary>
        public PoolObj GetFreeObj(PoolObjType type)
        {
            Pool pool = null;

            if (_poolsByType.TryGetValue(type, out pool))
			{
                PoolObj poolObj = pool.GetFreeObj();

                // The new object is made from a random prefab of the first PoolData entry whose
                // type matches.
                if (poolObj == null)
                {
                    poolObj = IncreasePool(type, pool);
                }

                return poolObj;
            }            
            return null;
        }

        public PoolObj GetObjById(PoolObjType type, int id)
        {
            Pool pool = null;

            if (_poolsByType.TryGetValue(type, out pool))
            {
                return pool.GetObjById(id);
            }

            return null;
        }

        /// <summary>
        /// Gathers prefabs from every PoolData entry whose type matches, in list order, including
        /// null prefab slots.
        /// </summary>
        public List<GameObject> GetAllPrefab(PoolObjType type)
        {
            List<GameObject> prefabs = new List<GameObject>();

            for (int i = 0; i < poolList.Count; i++)
            {
                PoolData poolData = poolList[i];

                if (poolData.type == type)
                {
                    for (int j = 0; j < poolData.prefabs.Count; j++)
                    {
                        prefabs.Add(poolData.prefabs[j].prefab);
                    }

                }
            }

            return prefabs;
        }
        public float GetLoadingProgress()
        {
            return _loadingProgress;
        }

        public bool LoadingFinished()
        {
            return _loadingProgress >= 1;
        }

        /// <summary>
        /// Returns null before InitializeAll has built the dictionaries, or when the type has no
        /// entry. Ally and enemy lookups give the same prefab, because both dictionaries are filled
        /// from heroList.
        /// </summary>
        public GameObject GetHeroPrefab(Army army, int heroType)
        {
            GameObject go = null;

            if (army == Army.ALLY)
            {
                if (_heroesAllyPrefabsDic != null)
                {
                    _heroesAllyPrefabsDic.TryGetValue(heroType, out go);
                    return go;
                }
            }
            else
            {
                if (_heroesEnemyPrefabsDic != null)
                {
                    _heroesEnemyPrefabsDic.TryGetValue(heroType, out go);
                    return go;
                }
            }

            return go;
        }

        /// <summary>
        /// Reads the Fighter component from the prefab asset itself, not from an instance in the
        /// scene.
        /// </summary>
        public Fighter GetHeroScript(Army army, int heroType)
        {
            GameObject go = GetHeroPrefab(army, heroType);

            if (go != null)
            {
                return go.GetComponent<Fighter>();
            }
            return null;
        }

        public Transform GetHeroInGame(Army army, int heroId)
        {
            Transform hero = null;

            if (army == Army.ALLY)
            {
                if (_allyHeroesInGame != null)
                    _allyHeroesInGame.TryGetValue(heroId, out hero);
            }

            else
            {
                if (_enemyHeroesInGame != null)
                    _enemyHeroesInGame.TryGetValue(heroId, out hero);
            }

            return hero;
        }

        /// <summary>
        /// Every call replaces both dictionaries, so lookups only see the heroes of the latest
        /// fight. Negative ids are skipped. A repeated id makes Dictionary.Add throw, which stops
        /// the call.
        /// </summary>
        public void InstantiateHeroesForFight(int[] allyHeroesIds, int[] enemyHeroesIds)
        {

            //Instanciando os heróis na batalha
            _allyHeroesInGame = new Dictionary<int, Transform>();
            _enemyHeroesInGame = new Dictionary<int, Transform>();

            for (int i = 0; i < allyHeroesIds.Length; i++)
            {
                if (allyHeroesIds[i] >= 0)
                {
                    // The type of an ally comes from the user's hero data, looked up by the same
                    // id.
                    InstantiateHero(allyHeroesIds[i], Army.ALLY, UserManager.Instance.GetAllyHeroDataById(allyHeroesIds[i]).Type);
                }
            }

            for (int i = 0; i < enemyHeroesIds.Length; i++)
            {
                if (enemyHeroesIds[i] >= 0)
                {
                    // An enemy id missing from the enemy deck is skipped silently. Found entries
                    // are cast to HeroDeckEnemy to read their type.
                    HeroDeck heroDeck = HeroesManager.Instance.GetHeroInDeck(HeroesManager.Instance.DeckEnemyHeroes, enemyHeroesIds[i]);
                    if (heroDeck != null)
                    {
                        InstantiateHero(enemyHeroesIds[i], Army.ENEMY, (HeroType)((HeroDeckEnemy)heroDeck).HeroType);   
                    }                
                }
            }
        }

        /// <summary>
        /// Destroys the instances but leaves the dictionary entries; the next
        /// InstantiateHeroesForFight replaces both dictionaries.
        /// </summary>
        public void RemoveAllHeroes()
        {
            foreach (var heroAlly in _allyHeroesInGame)
            {
                Destroy(heroAlly.Value.gameObject);
            }

            foreach (var heroEnemy in _enemyHeroesInGame)
            {
                Destroy(heroEnemy.Value.gameObject);
            }
        }
        #endregion

        #region Private
        private IEnumerator InitializeAll()
        {
            _loadingProgress = 0;

            // The extra slot is the hero step at the end: with 3 pools each step is 0.25, so
            // progress reaches 0.75 after the loop and is set to 1 afterwards.
            float loadingStep = 1f / (poolList.Count + 1);

            _poolsByType = new Dictionary<PoolObjType, Pool>();
            _poolsByTransform = new Dictionary<PoolObjType, Transform>();

            _poolRoot = new GameObject();
            _poolRoot.name = "PoolRoot";

            //Setando os parents de cada pool
            for(int typeIndex = 0; typeIndex < Enum.GetNames(typeof(PoolObjType)).Length; typeIndex ++)
            {
                GameObject _poolTypeParent = new GameObject();
                _poolTypeParent.name = Enum.GetNames(typeof(PoolObjType))[typeIndex];
                _poolTypeParent.transform.SetParent (_poolRoot.transform);
                _poolsByTransform.Add((PoolObjType)typeIndex, _poolTypeParent.transform);
            }
            

            // Pools are built one per frame, so the loading bar can update between steps.
            for (int i = 0; i < poolList.Count; i++)
            {
                PoolData data = poolList[i];

                // CreatePool returns null for an entry with no prefabs, and no pool is registered
                // for it. A type listed twice with prefabs makes Add throw and ends the coroutine.
                Pool pool = CreatePool(data.prefabs, data.type);
                if (pool != null)
                {
                    _poolsByType.Add(data.type, pool);
                }

                _loadingProgress += loadingStep;
				NotifyPoolLoadingStepFinished(this);
                // Yields for one frame before the next pool is built.
                yield return 0;
            }
            
            GameObject heroesParent = new GameObject();
            heroesParent.name = "HeroRoot";

            _heroesAllyRoot = new GameObject();
            _heroesAllyRoot.name = "AllyHeroes";
            _heroesAllyRoot.transform.SetParent(heroesParent.transform);

            _heroesEnemyRoot = new GameObject();
            _heroesEnemyRoot.name = "EnemyHeroes";
            _heroesEnemyRoot.transform.SetParent(heroesParent.transform);

            _heroesAllyPrefabsDic = new Dictionary<int, GameObject>();
            _heroesEnemyPrefabsDic = new Dictionary<int, GameObject>();

            // A HeroType listed twice in heroList makes Add throw, so each type may appear at most
            // once.
            for (int i = 0; i < heroList.Count; i++)
            {
                //Ally
                _heroesAllyPrefabsDic.Add((int)heroList[i].TypeHero, heroList[i].Prefab);

                //Enemy
                _heroesEnemyPrefabsDic.Add((int)heroList[i].TypeHero, heroList[i].Prefab);
            }
            
            _loadingProgress = 1;
			NotifyPoolLoadingStepFinished(this);

			// Added only after all pools are filled, and just before OnPoolInitialized is raised.
			_depthReorder = _poolRoot.AddComponent<DepthReorder>();
			_depthReorder.Init();

			NotifyPoolInitialized(this);
        }

        private Pool CreatePool(List<PoolData.PrefabData> prefabs, PoolObjType type)
        {
            Pool pool = null;         
            // Entries whose prefab is null are skipped, so the pool may end up smaller than
            // TotalAmount.
            if (prefabs != null && prefabs.Count > 0)
            {
                pool = new Pool();
                for (int i = 0; i < prefabs.Count; i++)
                {
                    if (prefabs[i].prefab != null)
                    {
                        FillPool(pool, prefabs[i].prefab, prefabs[i].amount, type);
                    }
                }
            }
            return pool;
        }

        private void FillPool(Pool pool, GameObject prefab, int amount, PoolObjType type)
        {     
            for (int i = 0; i < amount; i++)
            {
                Transform currentTransform;
                // If the type has no parent, currentTransform is null and the object is created at
                // the scene root.
                _poolsByTransform.TryGetValue(type, out currentTransform);

                GameObject go = GameObject.Instantiate(prefab, _defaultPos, _defaultRot, currentTransform);
                // pool.Size is read before AddObj, so it is the new object's index, e.g. the
                // fourth object is named "Type[3]_Prefab".
                go.name = type + "[" + pool.Size + "]_" + prefab.name;
                go.SetActive(false);

                pool.AddObj(go, type);
            }
        }

        private PoolObj IncreasePool(PoolObjType type, Pool pool)
        {
            GameObject prefab = GetPrefab(type);

            if (prefab != null)
            {
                FillPool(pool, prefab, 1, type);

                // FillPool has just added one object, so the object at index Size - 1 is returned.
                return pool.GetObj(pool.Size - 1);
            }
            return null;
        }

        private GameObject GetPrefab(PoolObjType type)
        {
            for (int i = 0; i < poolList.Count; i++)
            {
                PoolData poolData = poolList[i];
                if (poolData.type == type)
                {
                    // Random.Range with int arguments excludes the upper bound, so the index is
                    // between 0 and Count - 1.
                    int prefabRand = UnityEngine.Random.Range(0, poolData.prefabs.Count);
                    return poolData.prefabs[prefabRand].prefab;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Overwrites the amount of every prefab entry in every matching PoolData. Only pools
        /// filled afterwards use the new value.
        /// </summary>
        void UpdateAmountOfType(PoolObjType type, int amount)
        {
            List<PoolData> poolDatasList = poolList.FindAll(delegate (PoolData poolData) { return poolData.type == type; });

            for (int i = 0; i < poolDatasList.Count; i++)
            {
                poolDatasList[i].prefabs.ForEach(delegate (PoolData.PrefabData prefab) { prefab.amount = amount; });
            }
        }

        /// <summary>
        /// Ally and enemy branches differ only in parent, tag, component type, name prefix and
        /// target dictionary.
        /// </summary>
        private void InstantiateHero(int id, Army army, HeroType heroType)
        {
            GameObject prefab;
            GameObject go = null;

            if (army == Army.ALLY)
            {
                _heroesAllyPrefabsDic.TryGetValue((int)heroType, out prefab);
                go = GameObject.Instantiate(prefab, _defaultPos, _defaultRot, _heroesAllyRoot.transform);
                go.tag = "AllyUnitHero";
                go.SetActive(false);
                // The component is added while the object is inactive, so its Awake is deferred
                // until the object is activated.
                go.AddComponent<HeroAlly>();
                go.GetComponent<HeroAlly>().Arquetype = HeroesManager.Instance.GetArquetype((int)heroType);
                go.name = "HeroAlly_" + heroType.ToString();
                _allyHeroesInGame.Add(id, go.transform);
            }
            else if (army == Army.ENEMY)
            {
                _heroesEnemyPrefabsDic.TryGetValue((int)heroType, out prefab);
                go = GameObject.Instantiate(prefab, _defaultPos, _defaultRot, _heroesEnemyRoot.transform);
                go.tag = "EnemyUnitHero";
                go.SetActive(false);
                go.AddComponent<HeroEnemy>();
                go.GetComponent<HeroEnemy>().Arquetype = HeroesManager.Instance.GetArquetype((int)heroType);
                go.name = "HeroEnemy_" + heroType.ToString();
                _enemyHeroesInGame.Add(id, go.transform);
            }

            // go stays null only when army matches neither branch.
            if(go == null)
            {
                return;
            }
            
            // The Hero component receives the battle id and the numeric type.
            go.GetComponent<Hero>().HeroId = id;
            go.GetComponent<Hero>().HeroType = (int)heroType;
        }
        #endregion
    }
}
