/*
 * Activates enemy heroes on SpawnHeroEnemy events and deactivates them when an enemy death is
 * exactly a HeroEnemy, using the shared hero base for both. A spawn only happens when the event's
 * id is found in the enemy deck. Each spawn request also plays the enemy horn sound.
 */
#region USING_DIRECTIVES

using ClashOfClickers.Event;
using ClashOfClickers.Pooling;
using UnityEngine;
using TaldeNor.DesignPatterns;

#endregion // USING_DIRECTIVES

namespace ClashOfClickers.Managers {
    public class HeroEnemiesSpawnManager : HeroSpawnManager {

        #region CONSTRUCTORS

        private HeroEnemiesSpawnManager() : base() { }

        #endregion // CONSTRUCTORS

        #region METHODS

        public override void Init() {
            base.Init();
            _spawnDefaultPos = Singleton<GameBattleManager>.Instance.EnemyBasePos;
            _spawnDefaultRot = Quaternion.identity;
        }

        public void AddListeners() {
            // Removing first keeps one subscription per handler if this runs more than once.
            Singleton<GameBattleManager>.Instance.OnDeadEnemy -= OnDeadEnemyHandler;
            Singleton<GameBattleManager>.Instance.OnDeadEnemy += OnDeadEnemyHandler;
            Singleton<GameBattleManager>.Instance.SpawnHeroEnemy -= SpawnHeroEnemyHandler;
            Singleton<GameBattleManager>.Instance.SpawnHeroEnemy += SpawnHeroEnemyHandler;
        }

        public void RemoveListeners() {
            Singleton<GameBattleManager>.Instance.OnDeadEnemy -= OnDeadEnemyHandler;
            Singleton<GameBattleManager>.Instance.SpawnHeroEnemy -= SpawnHeroEnemyHandler;
        }

        public void ReleaseAll() {
            ReleaseAll(PoolManager.Army.ENEMY);
        }

        #endregion //METODS
        #region UTILS

        private void OnDeadEnemyHandler(Fighter sender, System.EventArgs e) {
            if (sender.GetType() == typeof(HeroEnemy)) {
                Release(PoolManager.Army.ENEMY, ((Hero)sender).HeroId);
            }
        }

        private void SpawnHeroEnemyHandler(GameBattleManager sender, SpawnHeroEventArgs e) {
            // A null deck entry means the id is not in the enemy deck, and the event is ignored;
            // the id spawned is read back from the deck entry cast to HeroDeckEnemy.
            HeroDeck deckOfHero = Singleton<HeroesManager>.Instance.GetHeroInDeck(Singleton<HeroesManager>.Instance.DeckEnemyHeroes, e.HeroId);
            if (deckOfHero != null) {
                Spawn(((HeroDeckEnemy)deckOfHero).HeroId);
            }
        }

        private void Spawn(int heroId) {
            Spawn(PoolManager.Army.ENEMY, heroId, Singleton<GameBattleManager>.Instance.GetEnemyBaseRandom, _spawnDefaultRot);

            // The horn plays on every call, including when the base Spawn skips a hero that is
            // already active.
            Singleton<TaldeNor.Audio.AudioManager>.Instance.PlayAudio(Sounds.EnemyHorn, false, 1f, 0f);

        }

        #endregion // UTILS

    }
}
