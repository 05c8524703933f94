/*
 * Spawns pooled power-up effects when PowerupManager announces a power-up, choosing the effect and
 * where it appears from the power-up kind. Every spawn goes through SpawnObjectOfType, which
 * records the pool type per transform so ReleaseAll can return each effect to its pool.
 * ReleasePowerUpOfType drops that record for a single effect. Resurrection also starts a coroutine
 * that spawns seven buddy effects at HUD points one after another.
 */
#region USING_DIRECTIVES

using System.Collections.Generic;
using ClashOfClickers.Event;
using ClashOfClickers.Pooling;
using ClashOfClickers.UI;
using UnityEngine;
using System.Collections;
using TaldeNor.DesignPatterns;

#endregion // USING_DIRECTIVES

namespace ClashOfClickers.Managers {
    public class FXPowerUpsSpawnManager : SpawnManager {

        /// <summary>
        /// Filled only by SpawnObjectOfType; Add throws if a transform is still recorded, so each
        /// effect must be released before its transform is spawned again.
        /// </summary>
        private Dictionary<Transform, PoolObjType> _poolObjTransformDictionary;


        public FXPowerUpsSpawnManager() : base() { }

        public override void Init() {
            base.Init();

            _poolObjTransformDictionary = new Dictionary<Transform, PoolObjType>();
        }	

        public override void AddListeners() {
            Singleton<PowerupManager>.Instance.OnPowerupSpawn -= OnPowerUpSpawnHandler;
            Singleton<PowerupManager>.Instance.OnPowerupSpawn += OnPowerUpSpawnHandler;

        }

        public override void RemoveListeners() {
            Singleton<PowerupManager>.Instance.OnPowerupSpawn -= OnPowerUpSpawnHandler;
        }

        public override void ReleaseAll() {
  
        
            
            for (int i = _currentSpawns.Count - 1; i >= 0; i--) {
                
                PoolObjType poolObjType;
                _poolObjTransformDictionary.TryGetValue(_currentSpawns[i], out poolObjType);
              
                Release(poolObjType, _currentSpawns[i].transform);

               
            }
            _poolObjTransformDictionary.Clear();

        }

        public void OnPowerUpSpawnHandler(PowerupManager sender, PowerupManagerEventArgs e) {

            // Power-up kinds without a case spawn no effect.
            switch (e.PowerUp) {
                case PowerupManager.PowerupList.DIVINE_HEALING_POWERUP:

                    // IsPlayer selects the caster's own side, and one healing effect follows each
                    // hero currently on it.
                    List<Fighter> list = e.IsPlayer ? Singleton<GameBattleManager>.Instance.HeroAlliesSpawned : Singleton<GameBattleManager>.Instance.HeroEnemiesSpawned;
                    for (int i = 0; i < list.Count; i++) {
                        SpawnFighterFollowPowerUp(PoolObjType.HealingFX, list[i].transform);
                    }

                    break;
                case PowerupManager.PowerupList.METEOR_POWERUP:

                    SpawnBattlePositionPowerUp(PoolObjType.MeteorFX, e.PowerupPosition, e.DeckInd);

                    break;
                case PowerupManager.PowerupList.POND_POISON_POWERUP:

                    SpawnBattlePositionPowerUp(PoolObjType.PondFX, e.PowerupPosition, e.DeckInd);

                    break;
                case PowerupManager.PowerupList.RESURRECTION_POWERUP:

                    // The halo is placed at the origin instead of the event's position.
                    SpawnBattlePositionPowerUp(PoolObjType.HaloFX, Vector3.zero, e.DeckInd);

                    StartCoroutine(DelayBuddiesSpawn(e.IsPlayer ? PoolObjType.ResurrectionBuddyAlly : PoolObjType.ResurrectionBuddyEnemy));

                    break;
            }
        }

        public void SpawnBattlePositionPowerUp(PoolObjType type, Vector3 position, int deckInd) {

            PoolObj obj = SpawnObjectOfType(type,position);
            obj.Obj.GetComponent<PowerUpFX>().Init(deckInd, this, null);
        }

        public PoolObj SpawnFighterFollowPowerUp(PoolObjType type, Transform parent) {
            PoolObj obj = SpawnObjectOfType(type, parent.position);
            // This Init overload gets the pool type and the parent transform to follow; the
            // position-based effects use the overload that takes the deck index.
            obj.Obj.GetComponent<PowerUpFX>().Init(this, type, parent);
            return obj;
        }

        public void ReleasePowerUpOfType(PoolObjType type, Transform transform) {
       
            _poolObjTransformDictionary.Remove(transform);
            Release(type, transform);

        }

        private IEnumerator DelayBuddiesSpawn(PoolObjType poolObjType) {
            for (int i = 0; i < 7; i++) {
                // Seven buddies, one every 0.2 s, so the last appears 1.4 s after the power-up;
                // the HUD must provide at least seven spawn points or the indexing fails.
                yield return new WaitForSeconds(0.2f);
                
                // anchoredPosition is a Vector2, widened to a Vector3 with z zero.
                PoolObj obj = SpawnObjectOfType(poolObjType, BattleHUDScreenController.ScreenController.ResurrectionBuddiesSpawnPoint[i].anchoredPosition);
                obj.Obj.GetComponent<ResurrectionBuddyFX>().Init(this, poolObjType, null);
            }
        }

        private PoolObj SpawnObjectOfType(PoolObjType type, Vector3 position) {
            PoolObj obj = Spawn(type, position, Quaternion.identity);

            _poolObjTransformDictionary.Add(obj.Obj.transform, type);

            return obj;
        }
        
    }
}
