using UnityEngine;
using System.Collections.Generic;
using ClashOfClickers.Pooling;
using TaldeNor.DesignPatterns;

namespace ClashOfClickers.Managers
{
    /// <summary>
    /// Base for managers that take objects from PoolManager, place them in the scene and give them
    /// back. Subclasses build on the protected Spawn and Release.
    /// </summary>
    public abstract class SpawnManager : MonoBehaviour
    {
        // Unidades de este manager que estan instanciadas en la sala
        protected List<Transform> _currentSpawns = new List<Transform>();

        // Valores por defecto de las posiciones y rotaciones a spawnear
        protected Vector3 _spawnDefaultPos = Vector3.zero;
        protected Quaternion _spawnDefaultRot = Quaternion.identity;

        //----------------------------------
        // Init
        //----------------------------------
        // Funcion llamada luego de realizar el referenciado a los poolTypes
        public virtual void Init() { }

        // Getters
        public List<Transform> GetCurrentSpawns() { return _currentSpawns; }

        //----------------------------------
        // Spawn - release methods
        //----------------------------------
        protected virtual PoolObj Spawn(PoolObjType type, Vector3 spawnPos, Quaternion spawnRot)
        {
            // obtener 1er objeto libre del pool
            PoolObj poolType = PoolManager.Instance.GetFreeObj(type);

            // posicionar el objeto y setear valores por defecto
            poolType.Obj.transform.position = spawnPos;
            poolType.Obj.transform.rotation = spawnRot;
            // The object is placed before it is activated, so it never shows for a frame at its
            // old pooled position.
            poolType.Obj.SetActive(true);
            poolType.UseObj();

            // Every spawn is tracked here until Release removes the same Transform, so each
            // spawned object should be released exactly once.
            _currentSpawns.Add(poolType.Obj.transform);

            return poolType;
        }

        protected virtual void Release(PoolObjType type, Transform p)
        {
            // The object is hidden even when the pool no longer knows its id; in that case only
            // the hide and the list removal happen.
            p.gameObject.SetActive(false);

            // The pool lookup is by instance id, so the Transform passed in must belong to an
            // object taken from this pool type.
            PoolObj po = PoolManager.Instance.GetObjById(type, p.gameObject.GetInstanceID());
            if (po != null)
                po.UnuseObj();

            _currentSpawns.Remove(p);
        }

        //----------------------------------
        // Abstract methods
        //----------------------------------
        // Los siguientes metodos sirven para poder lograr un mantenimiento mas sencillo del Manager
        // pues son metodos que siempre son llamados por otros MB, de manera que siempre se llamaran de la misma forma,
        // independientemente de lo que tengan que hacer internamente
        public abstract void AddListeners();
        /// <summary>
        /// Subclasses must implement these even when empty, so callers can treat every manager the
        /// same way.
        /// </summary>
        public abstract void RemoveListeners();
        public abstract void ReleaseAll();
    }
}
