/*
 * Spawns enemy troops from pools in timed groups and counts, per archetype, how many were spawned
 * and how many died. Each archetype's budget comes from EconomyManager, and what remains is budget
 * minus spawned, so groups stop once all three reach zero. Enemy deaths return the fighter to its
 * pool and raise the dead count. The recover modifier takes part of the dead back off the spawned
 * count so they can spawn again.
 */
#region USING_DIRECTIVES

using UnityEngine;
using System.Collections;
using ClashOfClickers.Pooling;
using TaldeNor.DesignPatterns;

#endregion // USING_DIRECTIVES

namespace ClashOfClickers.Managers {
    public class EnemiesSpawnManager : WarriorSpawnManager {
        #region FIELDS

        /// <summary>
        /// Holds only the latest group, which is the one StopSpawGroup stops.
        /// </summary>
        private Coroutine _spawnGroup;

        #endregion // FIELDS

        #region PROPERTIES

        /// <summary>
        /// Budget minus spawned, e.g. a budget of 20 with 15 spawned gives 5; the recover modifier
        /// lowers spawned and so raises this again.
        /// </summary>
        public int RemainingEnemiesA { get { return Singleton<EconomyManager>.Instance.EnemyAAmount - _totalSpawnedA; } }
        public int RemainingEnemiesB { get { return Singleton<EconomyManager>.Instance.EnemyBAmount - _totalSpawnedB; } }
        public int RemainingEnemiesC { get { return Singleton<EconomyManager>.Instance.EnemyCAmount - _totalSpawnedC; } }

        #endregion // PROPERTIES

        #region CONSTRUCTORS

        private EnemiesSpawnManager() : base() { }

        #endregion // CONSTRUCTORS

        //Public methods.
        #region METHODS
        public override void Init() {
            base.Init();
          
            _spawnDefaultPos = Singleton<GameBattleManager>.Instance.EnemyBasePos; 
            _spawnDefaultRot = Quaternion.identity;
        }	

        public override void UpdateSpawning(int spawnsPerGroup) {
            // Starts a one-second group at most once every 1 × (1 + modifier) seconds, e.g. 1.5 s
            // for a modifier of 0.5, and only while Playing; the timer resets even when no enemies
            // remain.
            if (Time.time - _lastUpdateT > 1f * (1+Singleton<BehaviourModifiersManager>.Instance.SpawnTroopsRatioEnemyModifierValue) && Singleton<GameBattleManager>.Instance.State == GameBattleManager.GameBattleState.Playing) {
                if (HasWarriorsLeft()) {
                    _spawnGroup = StartCoroutine(SpawnGroup(spawnsPerGroup, 1f));
                }
                _lastUpdateT = Time.time;
            }
        }

        public override void AddListeners() {
            Singleton<GameBattleManager>.Instance.OnDeadEnemy += OnDeadEnemyHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnRecoverAllEnemyTroopsModifier += OnRecoverAllEnemyTroopsModifierHandler;

        }

        public override void RemoveListeners() {
            Singleton<GameBattleManager>.Instance.OnDeadEnemy -= OnDeadEnemyHandler;
            Singleton<BehaviourModifiersManager>.Instance.OnRecoverAllEnemyTroopsModifier -= OnRecoverAllEnemyTroopsModifierHandler;

        }

        public override void ReleaseAll() {          
            // Each live enemy goes through ReleaseEnemy, so it is pooled and counted as dead
            // before both lists are cleared.
            for(int i = _currentSpawns.Count - 1; i >= 0; --i) {
                ReleaseEnemy(_currentSpawns[i].GetComponent<Fighter>());
            }

            _currentSpawns.Clear();
            _currentWarriors.Clear();
        }

        public void StopSpawGroup() {
            if (_spawnGroup != null) {
                StopCoroutine(_spawnGroup);
            }
        }

        public void TutorialRandomSpawn() {
            for(int i = 0; i < Singleton<TutorialData>.Instance.FirstBattleEnemyPos.Length; ++i) {
                // One EnemyA per tutorial position, each counted against the A budget.
                _totalSpawnedA++;
                _currentWarriors.Add(Spawn(PoolObjType.EnemyA, Singleton<TutorialData>.Instance.FirstBattleEnemyPos[i].position, _spawnDefaultRot).Obj.GetComponent<Fighter>());
            }
        }

        #endregion //METHODS
        #region UTILS

        private void OnDeadEnemyHandler(Fighter sender, System.EventArgs e) {
            // Exact type match: only WarriorEnemy itself is released here, not subclasses or
            // heroes.
            if (sender.GetType() == typeof(WarriorEnemy)) {
                ReleaseEnemy(sender);
            }
        }

        private void ReleaseEnemy(Fighter w) {
            // An archetype outside A, B and C is neither pooled nor counted, but is still dropped
            // from _currentWarriors.
            switch (w.Arquetype) {
                case Fighter.FighterArquetype.A:
                    Release(PoolObjType.EnemyA, w.transform);
                    _totalDeadA++;
                    break;
                case Fighter.FighterArquetype.B:
                    Release(PoolObjType.EnemyB, w.transform);
                    _totalDeadB++;
                        break;
                case Fighter.FighterArquetype.C:
                    Release(PoolObjType.EnemyC, w.transform);
                    _totalDeadC++;
                    break;
            }

            _currentWarriors.Remove(w);
        }

        /// <summary>
        /// Treatment when modifier recovery enemies force is dispatched
        /// </summary>
        /// <param name="bm">The behaviour modifiers manager instance</param>
        /// <param name="e">The modifier recovery event arguments</param>
        private void OnRecoverAllEnemyTroopsModifierHandler(BehaviourModifiersManager bm, ClashOfClickers.Event.BehaviourModifierEventArgs<float> e) {
            float ratio = e.FinalValues;

            // Spawned is lowered before dead because both use the old dead count: 10 dead at 0.5
            // takes 5 off each, while the other order would take only 2 off spawned. The casts
            // truncate, so 3 dead at 0.5 recovers 1.
            _totalSpawnedA -= (int)(_totalDeadA * ratio);
            _totalSpawnedB -= (int)(_totalDeadB * ratio);
            _totalSpawnedC -= (int)(_totalDeadC * ratio);
            _totalDeadA -= (int)(_totalDeadA * ratio);
            _totalDeadB -= (int)(_totalDeadB * ratio);
            _totalDeadC -= (int)(_totalDeadC * ratio);
        }

        protected override IEnumerator SpawnGroup(int spawningUnits, float spawningDuration) {
            // Gap between units, e.g. 1 s over 4 units is 0.25 s; with zero units the loop does
            // not run.
            float chunk = spawningDuration / spawningUnits;
            for (int i = 0; i < spawningUnits; ++i) {
                // Checked per unit, so leaving Playing mid-group skips the rest of the units while
                // the waits still elapse.
                if (Singleton<GameBattleManager>.Instance.State == GameBattleManager.GameBattleState.Playing) {
                    // Each unit takes a new random base point; if the archetype GetArquetype chose
                    // has none left, this slot spawns nothing rather than trying another type.
                    int arquetype = GetArquetype(RemainingEnemiesA, RemainingEnemiesB, RemainingEnemiesC);
                    _spawnDefaultPos = Singleton<GameBattleManager>.Instance.GetEnemyBaseRandom;
                    if (arquetype == 0 && RemainingEnemiesA > 0) {
                        _totalSpawnedA++;
                        _currentWarriors.Add(Spawn(PoolObjType.EnemyA, _spawnDefaultPos, _spawnDefaultRot).Obj.GetComponent<Fighter>());
                    } else if (arquetype == 1 && RemainingEnemiesB > 0) {
                        _totalSpawnedB++;
                        _currentWarriors.Add(Spawn(PoolObjType.EnemyB, _spawnDefaultPos, _spawnDefaultRot).Obj.GetComponent<Fighter>());
                    } else if (arquetype == 2 && RemainingEnemiesC > 0) {
                        _totalSpawnedC++;
                        _currentWarriors.Add(Spawn(PoolObjType.EnemyC, _spawnDefaultPos, _spawnDefaultRot).Obj.GetComponent<Fighter>());
                    }
                }
                yield return new WaitForSeconds(chunk);
            }
        }

        protected override bool HasWarriorsLeft() {
            return RemainingEnemiesA > 0 || RemainingEnemiesB > 0 || RemainingEnemiesC > 0;
        }

        #endregion // UTILS

    }

}
