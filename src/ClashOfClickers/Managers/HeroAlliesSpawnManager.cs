/*
 * Activates and deactivates the allied heroes through the shared hero base. A SpawnHeroAlly event
 * places the hero with that id at a random point of the ally base. An ally death deactivates the
 * hero again if the dead fighter is exactly a HeroAlly.
 */
#region USING_DIRECTIVES

using ClashOfClickers.Event;
using ClashOfClickers.Pooling;
using UnityEngine;
using TaldeNor.DesignPatterns;

#endregion // USING_DIRECTIVES

namespace ClashOfClickers.Managers {
    public class HeroAlliesSpawnManager : HeroSpawnManager {
        #region CONSTRUCTORS

        private HeroAlliesSpawnManager() : base() { }

        #endregion // CONSTRUCTORS

        #region METHODS

        public override void Init() {
            base.Init();
            _spawnDefaultPos = Singleton<GameBattleManager>.Instance.AllyBasePos;
            _spawnDefaultRot = Quaternion.identity;
        }

        public void AddListeners() {
            // Each event is removed before being added, so repeated AddListeners calls leave a
            // single subscription.
            Singleton<GameBattleManager>.Instance.OnDeadAlly -= OnDeadAllyHandler;
            Singleton<GameBattleManager>.Instance.OnDeadAlly += OnDeadAllyHandler;
            Singleton<GameBattleManager>.Instance.SpawnHeroAlly -= SpawnHeroAllyHandler;
            Singleton<GameBattleManager>.Instance.SpawnHeroAlly += SpawnHeroAllyHandler;
        }

        public void RemoveListeners() {
            Singleton<GameBattleManager>.Instance.OnDeadAlly -= OnDeadAllyHandler;
            Singleton<GameBattleManager>.Instance.SpawnHeroAlly -= SpawnHeroAllyHandler;

        }

        public void ReleaseAll() {
            ReleaseAll(PoolManager.Army.ALLY);
        }

        #endregion //METHODS
        #region UTILS

        private void OnDeadAllyHandler(Fighter sender, System.EventArgs e) {
            // Exact type check: subclasses of HeroAlly and all other fighters are ignored.
            if (sender.GetType() == typeof(HeroAlly)) {
                Release(PoolManager.Army.ALLY, ((Hero)sender).HeroId);
            }
        }


        private void SpawnHeroAllyHandler(GameBattleManager sender, SpawnHeroEventArgs e) {
            Spawn(e.HeroId);
        }

        private void Spawn(int heroId) {
            // The base Spawn does nothing if the hero is already active, so a repeated event for
            // the same id has no effect.
            Spawn(PoolManager.Army.ALLY, heroId, Singleton<GameBattleManager>.Instance.GetAllyBaseRandom, _spawnDefaultRot);

        }

        #endregion // UTILS
    }
}
