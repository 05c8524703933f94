using System;
using UnityEngine;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Documents;
using ClashOfClickers.Event;

namespace ClashOfClickers.Managers
{
    /// <summary>
    /// The enemy's choice of when to use its heroes or power-ups in a battle, driven by one
    /// DocIAEnemy row. Nothing is used while the row is disabled, before MinTimeToEnable seconds
    /// of battle, or within CoolDownToEnable seconds of the last use. Past those gates a use
    /// happens when any condition of the row holds: TimeSinceBattleStartCondition seconds of
    /// battle, TimeSinceCondition seconds since the last use (or the start), or one of the battle
    /// events it names (ally hero spawned, ally power-up used, an ally or enemy fighter reaching
    /// its offensive area, an enemy hero died) having happened since the last use. Each option is
    /// used once a battle, in the order given.
    /// </summary>
    public class IAUseInBattle
    {
        private int[] _options;
        private bool[] _used;
        private Action<int> _useCallback;
        private DocIAEnemy _doc;

        private float _battleTime;
        private float _timeSinceUse;
        private bool _usedOnce;
        private bool _eventHappened;

        /// <summary>
        /// Starts a battle with these options; useCallback gets the option chosen each time.
        /// </summary>
        public void Init(int[] options, Action<int> useCallback, DocIAEnemy doc)
        {
            _options = options ?? new int[0];
            _used = new bool[_options.Length];
            _useCallback = useCallback;
            _doc = doc;
            _battleTime = 0f;
            _timeSinceUse = 0f;
            _usedOnce = false;
            _eventHappened = false;

            GameBattleManager battle = Singleton<GameBattleManager>.Instance;
            battle.SpawnHeroAlly -= OnSpawnHeroAlly;
            battle.ReachedOffensiveArea -= OnReachedOffensiveArea;
            battle.OnDeadEnemy -= OnDeadEnemy;
            Singleton<PowerupManager>.Instance.OnPowerupSpawn -= OnPowerupSpawn;
            if (_doc == null || !_doc.Enable)
            {
                return;
            }
            battle.SpawnHeroAlly += OnSpawnHeroAlly;
            battle.ReachedOffensiveArea += OnReachedOffensiveArea;
            battle.OnDeadEnemy += OnDeadEnemy;
            Singleton<PowerupManager>.Instance.OnPowerupSpawn += OnPowerupSpawn;
        }

        /// <summary>
        /// Called each frame of the battle: counts time and uses the next option when the row's
        /// gates and one of its conditions allow.
        /// </summary>
        public void UpdateIA()
        {
            if (_doc == null || !_doc.Enable)
            {
                return;
            }
            _battleTime += Time.deltaTime;
            _timeSinceUse += Time.deltaTime;

            int next = Array.IndexOf(_used, false);
            if (next < 0 || _battleTime < _doc.MinTimeToEnable || (_usedOnce && _timeSinceUse < _doc.CoolDownToEnable))
            {
                return;
            }
            if (ConditionHolds())
            {
                _used[next] = true;
                _usedOnce = true;
                _timeSinceUse = 0f;
                _eventHappened = false;
                _useCallback(_options[next]);
            }
        }

        private bool ConditionHolds()
        {
            return _eventHappened
                || (_doc.TimeSinceBattleStartCondition > 0f && _battleTime >= _doc.TimeSinceBattleStartCondition)
                || (_doc.TimeSinceCondition > 0f && _timeSinceUse >= _doc.TimeSinceCondition);
        }

        private void OnSpawnHeroAlly(GameBattleManager sender, SpawnHeroEventArgs e)
        {
            _eventHappened |= _doc.AllyHeroSpawnedCondition;
        }

        private void OnPowerupSpawn(PowerupManager sender, PowerupManagerEventArgs e)
        {
            _eventHappened |= _doc.AllyPWSpawnedCondition && e.IsPlayer;
        }

        private void OnReachedOffensiveArea(Fighter sender, EventArgs e)
        {
            bool ally = sender is WarriorAlly || sender is HeroAlly;
            _eventHappened |= ally ? _doc.AllyReachedOffensiveAreaCondition : _doc.EnemyReachedOffensiveAreaCondition;
        }

        private void OnDeadEnemy(Fighter sender, EventArgs e)
        {
            _eventHappened |= _doc.EnemyHeroDiedCondition && sender is HeroEnemy;
        }
    }
}
