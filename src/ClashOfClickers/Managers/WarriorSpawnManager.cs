/*
 * Abstract base for managers that spawn fighters in groups across three archetypes, A, B and C. It
 * keeps per-archetype spawn and death tallies, a spawn timer and a list of live fighters. Init
 * resets the tallies and the timer before spawning starts. Subclasses supply the UpdateSpawning
 * entry point, the SpawnGroup coroutine and the HasWarriorsLeft check. GetArquetype chooses the
 * next archetype to spawn at random, weighted by how many units of each archetype remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ClashOfClickers.Pooling;
using TaldeNor.DesignPatterns;

namespace ClashOfClickers.Managers
{
    public abstract class WarriorSpawnManager : SpawnManager
    {
        // Unidades de este manager que estan instanciadas en la sala
        protected List<Fighter> _currentWarriors = new List<Fighter>();

        // Data para relizar los spawns de las unidades
        protected int _totalSpawnedA;
        protected int _totalSpawnedB;
        protected int _totalSpawnedC;
        protected int _totalDeadA;
        protected int _totalDeadB;
        protected int _totalDeadC;

        // variables para spawnear
        protected float _lastUpdateT;

        //----------------------------------
        // Init
        //----------------------------------
        // Funcion llamada luego de realizar el referenciado a los poolTypes
        public override void Init()
        {
            base.Init();

            // Zeroing the timer and every tally lets a repeated Init start from a clean state.
            _lastUpdateT = 0f;

            _totalSpawnedA = 0;
            _totalSpawnedB = 0;
            _totalSpawnedC = 0;

            _totalDeadA = 0;
            _totalDeadB = 0;
            _totalDeadC = 0;
        }

        // Getters

        // Spawnados
        public int TotalSpawnedA { get { return _totalSpawnedA; } }
        public int TotalSpawnedB { get { return _totalSpawnedB; } }
        public int TotalSpawnedC { get { return _totalSpawnedC; } }

        // Vivos
        public List<Fighter> GetCurrentWarriors() { return _currentWarriors; }
        public Fighter GetWarrior(int ind)
        {
            // An out-of-range index returns null rather than throwing, and so does any index when
            // the list is empty.
            if (ind < 0 || ind >= _currentWarriors.Count)
                return null;

            return _currentWarriors[ind];
        }

        //----------------------------------
        // Spawn methods
        //----------------------------------
        public abstract void UpdateSpawning(int spawnsPerGroup);
        protected abstract IEnumerator SpawnGroup(int spawningUnits, float spawningDuration);
        protected abstract bool HasWarriorsLeft();
        /// <summary>
        /// Returns 0, 1 or 2 for A, B or C. Only counts above zero take part, so negative counts
        /// act like zero.
        /// </summary>
        protected int GetArquetype(int remainingUnitsA, int remainingUnitsB, int remainingUnitsC)
        {
            int arqToSpawn = -1;

            if (remainingUnitsA > 0 && remainingUnitsB > 0 && remainingUnitsC > 0)
            {
                // The integer Random.Range excludes its maximum, so randInt falls in [0, total).
                // For A=2, B=1, C=3 the total is 6: values 0–1 give A, 2 gives B, and 3–5 give C,
                // which are chances of 2/6, 1/6 and 3/6.
                int randInt = UnityEngine.Random.Range(0, (remainingUnitsA + remainingUnitsB + remainingUnitsC));

                if (randInt < remainingUnitsA)
                    arqToSpawn = 0;
                else if (randInt < remainingUnitsA + remainingUnitsB)
                    arqToSpawn = 1;
                else
                    arqToSpawn = 2;
            }
            else if (remainingUnitsA > 0 && remainingUnitsB > 0)
            {
                // The same weighting applies over two archetypes once the third has none left. For
                // A=1, B=4, value 0 gives A and values 1–4 give B.
                int randInt = UnityEngine.Random.Range(0, (remainingUnitsA + remainingUnitsB));

                if (randInt < remainingUnitsA)
                    arqToSpawn = 0;
                else
                    arqToSpawn = 1;
            }
            else if (remainingUnitsB > 0 && remainingUnitsC > 0)
            {
                int randInt = UnityEngine.Random.Range(0, (remainingUnitsB + remainingUnitsC));

                if (randInt < remainingUnitsB)
                    arqToSpawn = 1;
                else
                    arqToSpawn = 2;
            }
            else if (remainingUnitsA > 0 && remainingUnitsC > 0)
            {
                int randInt = UnityEngine.Random.Range(0, (remainingUnitsA + remainingUnitsC));

                if (randInt < remainingUnitsA)
                    arqToSpawn = 0;
                else
                    arqToSpawn = 2;
            }
            else if (remainingUnitsA > 0)
                arqToSpawn = 0;
            else if (remainingUnitsB > 0)
                arqToSpawn = 1;
            else if (remainingUnitsC > 0)
                arqToSpawn = 2;

            // When only one archetype has units left it is chosen outright. The result stays -1
            // when none has units left, so callers must handle -1.
            return arqToSpawn;
        }
    }
}
