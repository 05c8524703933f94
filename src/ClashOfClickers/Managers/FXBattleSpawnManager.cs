/*
 * Spawns pooled battle effects: a fight effect shared by two fighters, hero hit and death effects,
 * and a death effect whenever GameBattleManager reports an ally or enemy death. Each spawned
 * transform is recorded with its pool type so ReleaseAll can return it to the right pool. Fight
 * effects are also kept in a list so that a fighter's death can find and release its fight effect.
 * ReleaseAll sets a block flag that makes the fight and death paths do nothing until Init runs
 * again.
 */
#region USING_DIRECTIVES

using System.Collections.Generic;
using UnityEngine;
using ClashOfClickers.Pooling;
using TaldeNor.DesignPatterns;

#endregion // USING_DIRECTIVES

namespace ClashOfClickers.Managers {
    public class FXBattleSpawnManager : SpawnManager {

        /// <summary>
        /// Pool type of each effect spawned here, keyed by its transform; Add throws on a transform
        /// already present, so entries must be removed when an effect is released.
        /// </summary>
        private Dictionary<Transform, PoolObjType> _listPoolObj;
        private List<FinishFX> _listPoolWarriors;

        /// <summary>
        /// Set by ReleaseAll and cleared only by Init; while set, ReleaseFX, SpawnFightFX and both
        /// death handlers return at once.
        /// </summary>
        private bool _blockPool;

        public FXBattleSpawnManager() : base() { }

        public override void Init() {
            base.Init();
            _listPoolObj = new Dictionary<Transform, PoolObjType>();
            _listPoolWarriors = new List<FinishFX>();

            _blockPool = false;
        }

        public override void AddListeners() {
            Singleton<GameBattleManager>.Instance.OnDeadAlly -= OnDeadAllyHandler;
            Singleton<GameBattleManager>.Instance.OnDeadAlly += OnDeadAllyHandler;
            Singleton<GameBattleManager>.Instance.OnDeadEnemy -= OnDeadEnemyHandler;
            Singleton<GameBattleManager>.Instance.OnDeadEnemy += OnDeadEnemyHandler;
        }

        public override void RemoveListeners() {
            Singleton<GameBattleManager>.Instance.OnDeadAlly -= OnDeadAllyHandler;
            Singleton<GameBattleManager>.Instance.OnDeadEnemy -= OnDeadEnemyHandler;
        }

        public override void ReleaseAll() {
            _blockPool = true;
            for (int i = _currentSpawns.Count - 1; i > -1; --i) {
                PoolObjType poolObjType;
                // The recorded type picks the pool each effect goes back to.
                _listPoolObj.TryGetValue(_currentSpawns[i], out poolObjType);
                Release(poolObjType, _currentSpawns[i]);
            }
        }

		
        public void ReleaseFX(PoolObjType type, Transform t) {
            if (_blockPool) {
                return;
            }
            _listPoolObj.Remove(t);
            Release(type, t);
        }

        public void SpawnFightFX(Transform t, Fighter warriorA, Fighter warriorB) {
            if (_blockPool) {
                return;
            }

            for (int i = 0; i < _listPoolWarriors.Count; i++) {

                // A fighter can be in only one fight effect at a time: if either fighter is
                // already paired in any active one, no new effect is spawned.
                if (warriorA == _listPoolWarriors[i].warriors[0] || warriorA == _listPoolWarriors[i].warriors[1]
                    || warriorB == _listPoolWarriors[i].warriors[0] || warriorB == _listPoolWarriors[i].warriors[1]) {
                    return;
                }
            }

            PoolObj obj = this.Spawn(PoolObjType.BattleFXFight, t.position, Quaternion.identity);

            obj.Obj.transform.GetComponent<FinishFX>().Init(this, new Fighter[] { warriorA, warriorB });

            _listPoolObj.Add(obj.Obj.transform, obj.Type);


            // Recorded so that the death of either fighter can later find and release this effect.
            _listPoolWarriors.Add(obj.Obj.transform.GetComponent<FinishFX>());

        }

        public void SpawnHeroDeadFX(Transform transform) {
            // Hero effects skip the block flag and the fight list, and their Init gets no
            // fighters.
            PoolObj obj = Spawn(PoolObjType.BattleHeroDead, transform.position, Quaternion.identity);

            obj.Obj.transform.GetComponent<FinishFX>().Init(this, null);

            _listPoolObj.Add(obj.Obj.transform, obj.Type);
        }


        public void SpawnHeroDamageAllyFX(Transform transform) {
            PoolObj obj = Spawn(PoolObjType.BattleHeroDamageAlly, transform.position, Quaternion.identity);
            obj.Obj.transform.GetComponent<FinishFX>().Init(this, null);

            _listPoolObj.Add(obj.Obj.transform, obj.Type);
        }

        public void SpawnHeroDamageEnemyFX(Transform transform) {

            PoolObj obj = Spawn(PoolObjType.BattleHeroDamageEnemy, transform.position, Quaternion.identity);
            obj.Obj.transform.GetComponent<FinishFX>().Init(this, null);

            _listPoolObj.Add(obj.Obj.transform, obj.Type);

        }

        private void OnDeadAllyHandler(Fighter sender, System.EventArgs e) {

            if (_blockPool) {
                return;
            }

            FinishFX listWarriorEqual = null;

            for (int i = 0; i < _listPoolWarriors.Count; i++) {

                // There is no break, so if several fight effects hold the sender, the last one
                // found is released.
                if (sender == _listPoolWarriors[i].warriors[0] || sender == _listPoolWarriors[i].warriors[1]) {
                    listWarriorEqual = _listPoolWarriors[i];
                }
            }

            if (listWarriorEqual != null) {
                // The fight effect is returned to its pool and dropped from both records before
                // the death effect is spawned at the fighter's position.
                Release(PoolObjType.BattleFXFight, listWarriorEqual.transform);
                _listPoolWarriors.Remove(listWarriorEqual);
                _listPoolObj.Remove(listWarriorEqual.transform);
            }


            PoolObj obj = Spawn(PoolObjType.BattleBattleDead, sender.transform.position, Quaternion.identity);

            obj.Obj.transform.GetComponent<FinishFX>().Init(this, null);

            _listPoolObj.Add(obj.Obj.transform, obj.Type);

        }

        private void OnDeadEnemyHandler(Fighter sender, System.EventArgs e) {
            if (_blockPool) {
                return;
            }

            FinishFX listWarriorEqual = null;

            for (int i = 0; i < _listPoolWarriors.Count; i++) {
                // Same as the ally path, except that the match here uses Equals instead of ==.
                if (sender.Equals(_listPoolWarriors[i].warriors[0]) || sender.Equals(_listPoolWarriors[i].warriors[1])) {
                    listWarriorEqual = _listPoolWarriors[i];
                }
            }


            if (listWarriorEqual != null) {
                Release(PoolObjType.BattleFXFight, listWarriorEqual.transform);
                _listPoolWarriors.Remove(listWarriorEqual);
                _listPoolObj.Remove(listWarriorEqual.transform);
            }

            PoolObj obj = Spawn(PoolObjType.BattleBattleDead, sender.transform.position, Quaternion.identity);

            obj.Obj.transform.GetComponent<FinishFX>().Init(this, null);

            _listPoolObj.Add(obj.Obj.transform, obj.Type);

        }

    }
}
