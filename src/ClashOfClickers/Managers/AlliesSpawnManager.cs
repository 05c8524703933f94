/*
 * Drives battle spawning of the player's allied warriors from the ally base. UpdateSpawning is
 * polled and, at most once a second while the battle is Playing, reports whether any troops remain
 * and starts a SpawnGroup coroutine that releases the requested number of units spread over one
 * second. Remaining troops per archetype are the user's owned amount minus a spawned counter.
 * Deaths raise dead counters, and the recover-troops modifier moves part of the dead back into the
 * remaining pool by lowering both counters. Init must run before spawning to set the base position
 * and reset the start flag and the sound timer.
 */
using System.Collections;
using System.Collections.Generic;
using TaldeNor.DesignPatterns;
using UnityEngine;
using ClashOfClickers.Documents;
using ClashOfClickers.UI;
using ClashOfClickers.Event;
using UnityEngine.EventSystems;
using ClashOfClickers.Pooling;
using UnityEngine.SceneManagement;
using TaldeNor.Audio;

namespace ClashOfClickers.Managers
{
    public class AlliesSpawnManager : WarriorSpawnManager
    {
        /// <summary>
        /// Set by the first group that starts; only Init clears it again.
        /// </summary>
        private bool _startedSpawning;

        /// <summary>
        /// Handle of the most recent SpawnGroup coroutine; each new group overwrites it, so
        /// StopSpawGroup can only stop the latest one.
        /// </summary>
        private Coroutine _spawnGroup;

		/// <summary>
		/// Unscaled time of the last creation sound, used to keep creation sounds at least 1.2
		/// seconds apart.
		/// </summary>
		private float _timeLastSpawnSound;

        private AlliesSpawnManager()
        {
        }

        public bool StartedSpawning
        {
            get
            {
                return _startedSpawning;
            }
        }


        // ************************ Notificacions.

        public delegate void AllyHasWarriorLeftEventHandler(bool hasUnitsLeft);

        public event AllyHasWarriorLeftEventHandler OnAllyHasWarriorLeft;


        // ************************ Funcions.

        /// <summary>
        /// NotifyAllyHasWarriorsLeft.
        /// </summary>
        /// <param name="hasUnitsLeft">If set to <c>true</c> has units left.</param>
        private void NotifyAllyHasWarriorsLeft(bool hasUnitsLeft)
        {
            if (OnAllyHasWarriorLeft != null)
            {
                OnAllyHasWarriorLeft(hasUnitsLeft);
            }
        }

        public override void Init()
        {
            base.Init();

            _spawnDefaultPos = GameBattleManager.Instance.AllyBasePos;
            _spawnDefaultRot = Quaternion.identity;

            _startedSpawning = false;

			_timeLastSpawnSound = 0;
        }

        public override void UpdateSpawning(int spawnsPerGroup)
        {
			// With _lastUpdateT as the previous run, this block runs at most once per second of
			// scaled time and only while Playing; the timestamp moves on even when spawnsPerGroup
			// is zero or no troops remain.
			if ((Time.time - _lastUpdateT) > 1 && GameBattleManager.Instance.State == GameBattleManager.GameBattleState.Playing)
            {
                // Spawn Group.
                if (spawnsPerGroup > 0)
                {
                    // Listeners hear the result on every run with a positive group size, including
                    // when nothing is left, so they can react to running out.
                    NotifyAllyHasWarriorsLeft(HasWarriorsLeft());

                    if (HasWarriorsLeft())
                    {
                        if (!_startedSpawning)
                            _startedSpawning = true;

                        GameBattleManager.Instance.NotifySpawnGroupAllies();

						// Each group spreads its units over one second, the same spacing as the
						// throttle above.
						_spawnGroup = StartCoroutine(SpawnGroup(spawnsPerGroup, 1));
                    }
                }

                _lastUpdateT = Time.time;
            }
        }

        public override void AddListeners()
        {
            GameBattleManager.Instance.OnDeadAlly += OnDeadAllyHandler;

            BehaviourModifiersManager.Instance.OnRecoverAllPlayerTroopsModifier += OnRecoverAllPlayerTroopsModifierHandler;
        }

        public override void RemoveListeners()
        {
            GameBattleManager.Instance.OnDeadAlly -= OnDeadAllyHandler;

            BehaviourModifiersManager.Instance.OnRecoverAllPlayerTroopsModifier -= OnRecoverAllPlayerTroopsModifierHandler;
        }

        public override void ReleaseAll()
        {
            // Release All.
            for (int i = _currentSpawns.Count - 1; i >= 0; i--)
            {
                // ReleaseAlly also raises the dead counters, so releasing everything here counts
                // every current warrior as dead.
                ReleaseAlly(_currentSpawns[i].GetComponent<Fighter>());
            }

            _currentSpawns.Clear();
            // Both lists are cleared after the loop so that no entries are left behind.
            _currentWarriors.Clear();
        }


        public void StopSpawGroup()
        {
            if (_spawnGroup != null)
                StopCoroutine(_spawnGroup);
        }

        /// <summary>
        /// Raises the dead ally handler event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnDeadAllyHandler(Fighter sender, System.EventArgs e)
        {
            // This is an exact type comparison: only senders whose runtime type is WarriorAlly are
            // released, not subclasses or other fighters.
            if (sender.GetType() == typeof(WarriorAlly))
            {
                ReleaseAlly(sender);
            }
        }

        /// <summary>
        /// Releases the ally.
        /// </summary>
        /// <param name="w">Warrior Type.</param>
        private void ReleaseAlly(Fighter w)
        {
            // Each archetype goes back to its matching pool and adds one to its dead counter; an
            // archetype outside A, B and C is neither released nor counted.
            switch (w.Arquetype)
            {
                case Fighter.FighterArquetype.A:
                    Release(PoolObjType.AllyA, w.transform);
                    _totalDeadA++;
                    break;
                case Fighter.FighterArquetype.B:
                    Release(PoolObjType.AllyB, w.transform);
                    _totalDeadB++;
                    break;
                case Fighter.FighterArquetype.C:
                    Release(PoolObjType.AllyC, w.transform);
                    _totalDeadC++;
                    break;
            }

            // Removal from _currentWarriors happens after the switch, for every archetype.
            _currentWarriors.Remove(w);
        }


        public void OnRecoverAllPlayerTroopsModifierHandler(BehaviourModifiersManager bm, BehaviourModifierEventArgs<float> e)
        {
            // FinalValues is used as the share of dead units to recover.
            float recoverProportion = e.FinalValues;

            // Spawned counters are lowered before dead counters, so both steps subtract the same
            // amount, computed from the unchanged dead count. For example, 10 dead A with 0.5
            // lowers spawned by 5 and dead from 10 to 5, adding 5 to RemainingAlliesA. The int
            // cast truncates, so 0.5 of 3 dead recovers 1.
            _totalSpawnedA -= (int) (_totalDeadA * recoverProportion);
            _totalSpawnedB -= (int) (_totalDeadB * recoverProportion);
            _totalSpawnedC -= (int) (_totalDeadC * recoverProportion);

            _totalDeadA -=   (int) (_totalDeadA * recoverProportion);
            _totalDeadB  -=  (int) (_totalDeadB * recoverProportion);
            _totalDeadC  -=  (int) (_totalDeadC * recoverProportion);
        }

        protected override IEnumerator SpawnGroup(int spawningUnits, float spawningDuration)
        {
            // This is the spacing between units: for example, 5 units over 1 second wait 0.2
            // seconds after each one. The loop does not run when spawningUnits is zero or less.
            float chunk = spawningDuration / spawningUnits;
            int i = 0;

            while (i < spawningUnits)
            {
                // While the battle is not Playing, the slot still waits and counts, so a paused
                // iteration uses up one of the group's units.
                if (GameBattleManager.Instance.State == GameBattleManager.GameBattleState.Playing)
                {
                    // A result of 0, 1 or 2 selects A, B or C below; any other value spawns
                    // nothing in this slot.
                    int arquetypeRandom = GetArquetype(RemainingAlliesA, RemainingAlliesB, RemainingAlliesC);
                    // Each unit gets a fresh random point at the ally base, stored in
                    // _spawnDefaultPos.
                    _spawnDefaultPos = GameBattleManager.Instance.GetAllyBaseRandom;

                    if (arquetypeRandom == 0)
                    {
                        // The chosen archetype may have none left; in that case this slot spawns
                        // nothing.
                        if (RemainingAlliesA > 0)
                        {
							// The unit is counted before it spawns, so RemainingAlliesA drops at
							// once.
							_totalSpawnedA++;

							_currentWarriors.Add(Spawn(PoolObjType.AllyA, _spawnDefaultPos, _spawnDefaultRot).Obj.GetComponent<Fighter>());

							// The sound gate uses unscaled time, so time scaling does not change
							// it; any spawn inside the 1.2 second window is silent.
							if (Time.unscaledTime - _timeLastSpawnSound > 1.2f)
							{

								_timeLastSpawnSound = Time.unscaledTime;

								// Integer Random.Range excludes the upper bound, giving 0, 1 or 2
								// to pick one of three clips.
								int index = Random.Range(0, 3);

								if (index == 0)
									AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitACreation1);
								else if (index == 1)
									AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitACreation2);
								else
									AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitACreation3);

							}

                        }
                    }
                    else if (arquetypeRandom == 1)
                    {
						if (RemainingAlliesB > 0)
						{
							_totalSpawnedB++;

							_currentWarriors.Add(Spawn(PoolObjType.AllyB, _spawnDefaultPos, _spawnDefaultRot).Obj.GetComponent<Fighter>());

							if (Time.unscaledTime - _timeLastSpawnSound > 1.2f)
							{
								
								_timeLastSpawnSound = Time.unscaledTime;

								int index = Random.Range(0, 3);

								if (index == 0)
									AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitCCreation1);		//unit type c
								else if (index == 1)
									AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitCCreation2);		//unit type c
								else
									AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitCCreation3);		//unit type c

							}
						}
                    }
                    else if (arquetypeRandom == 2)
                    {
						if (RemainingAlliesC > 0)
						{
							_totalSpawnedC++;

							_currentWarriors.Add(Spawn(PoolObjType.AllyC, _spawnDefaultPos, _spawnDefaultRot).Obj.GetComponent<Fighter>());

							if (Time.unscaledTime - _timeLastSpawnSound > 1.2f)
							{
								
								_timeLastSpawnSound = Time.unscaledTime;

								int index = Random.Range(0, 3);

								if (index == 0)
									AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitBCreation1);	//unit type b
								else if (index == 1)
									AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitBCreation2);		//unit type b
								else
									AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUnitBCreation3);		//unit type b

							}
						}
                    }
                 
                }

                // The wait is in scaled time, so a lower Time.timeScale stretches the group out.
                yield return new WaitForSeconds(chunk);

                i++;
            }
        }

        protected override bool HasWarriorsLeft()
        {
            // True while any archetype still has units to spawn; UpdateSpawning uses this to
            // decide whether to start a group.
            return RemainingAlliesA > 0 || RemainingAlliesB > 0 || RemainingAlliesC > 0;
        }


        // ************************ Funcions Get/Set.
        public int RemainingAlliesA
        {
            get
            {
                // Owned units minus the units spawned so far; recovery raises this value by
                // lowering _totalSpawnedA.
                return UserManager.Instance.UnitAAmount - _totalSpawnedA;
            }
        }

        public int RemainingAlliesB
        {
            get
            {
                return UserManager.Instance.UnitBAmount - _totalSpawnedB;
            }
        }

        public int RemainingAlliesC
        {
            get
            {
                return UserManager.Instance.UnitCAmount - _totalSpawnedC;
            }
        }
    }
}
