/*
 * Base for hero spawning: each hero has one instance held by PoolManager per army and id, and
 * spawning just positions and activates that instance. Active heroes are tracked twice, by id in a
 * dictionary for GetHero and as a list for GetCurrentHeroes. Spawn, Release and ReleaseAll keep
 * the two in step.
 */
#region USING_DIRECTIVES

using System.Collections.Generic;
using UnityEngine;
using TaldeNor.DesignPatterns;

#endregion // USING_DIRECTIVES

namespace ClashOfClickers.Managers {
    /// <summary>
    /// This class is the base to spawn heroes. 
    /// </summary>
    public abstract class HeroSpawnManager : MonoBehaviour {
        #region FIELDS

        //te devuelve el fighter con el id
        protected Dictionary<int, Fighter> _currentHeroes = new Dictionary<int, Fighter>();
        /// <summary>
        /// GetCurrentHeroes returns this list itself, so callers see later spawns and releases.
        /// </summary>
        protected List<Fighter> _currentHeroesValues = new List<Fighter>();
        protected Vector3 _spawnDefaultPos = Vector3.zero;
        protected Quaternion _spawnDefaultRot = Quaternion.identity;
        protected float _lastUpdateT;

        private Fighter _heroAux;

        #endregion //FIELDS

        #region CONSTRUCTORS

        protected HeroSpawnManager() { }

        #endregion // CONSTRUCTORS

        #region METHDODS

        public virtual void Init() {
            _lastUpdateT = 0;
        }

        public List<Fighter> GetCurrentHeroes() {
            return _currentHeroesValues;
        }

        public Fighter GetHero(int heroId) {
            Fighter hero = null;
            _currentHeroes.TryGetValue(heroId, out hero);
            return hero;
        }

        protected void Spawn(PoolManager.Army army, int heroId, Vector3 spawnPos, Quaternion spawnRot) {
           
            Transform heroPool = Singleton<PoolManager>.Instance.GetHeroInGame(army, heroId);
            //check de unicidad
            if (heroPool != null && !heroPool.gameObject.activeSelf) {
                heroPool.position = spawnPos;
                heroPool.rotation = spawnRot;
                heroPool.gameObject.SetActive(true);
                // Add throws if the id is already a key, so a hero must be released before it is
                // spawned again.
                _currentHeroes.Add(heroId, heroPool.GetComponent<Fighter>());
                _currentHeroesValues.Add(heroPool.GetComponent<Fighter>());
            }
        }

        protected void Release(PoolManager.Army army, int heroId) {
            
            Transform heroPool = Singleton<PoolManager>.Instance.GetHeroInGame(army, heroId);
            if (heroPool != null) {
                heroPool.gameObject.SetActive(false);
                _currentHeroes.Remove(heroId);
                _currentHeroesValues.Remove(heroPool.GetComponent<Fighter>());
            }
        }

        protected void ReleaseAll(PoolManager.Army army) {
            // Keys are copied first because Release removes from the dictionary, which cannot
            // change while it is being enumerated.
            List<int> keysHeroes = new List<int>(_currentHeroes.Keys);
            for (int i = 0; i < keysHeroes.Count; ++i) {
                Release(army, keysHeroes[i]);
            }

            // The final clears also drop any entry whose pool instance was not found.
            _currentHeroes.Clear();
            _currentHeroesValues.Clear();
        }

        #endregion // METHODS
    }
}
