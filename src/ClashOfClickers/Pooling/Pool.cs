/*
 * Holds PoolObj wrappers around GameObjects and rejects duplicate Ids. Entries can be fetched by
 * index, by Id, or as a free entry picked at random. Whether an entry is free is read from its
 * Free flag. Out-of-range or unmatched lookups return null.
 */
using System.Collections.Generic;

using UnityEngine;

namespace ClashOfClickers.Pooling
{
    public class Pool
    {
        private List<PoolObj> _poolObjs;

        public Pool()
        {
            _poolObjs = new List<PoolObj>();
        }

        #region Properties

        public int Size
        {
            get
            {
                if (_poolObjs == null)
                {
                    return 0;
                }
                else
                {
                    return _poolObjs.Count;
                }
            }
        }

        #endregion

        public PoolObj GetObj(int index)
        {
            if (index >= 0 && index < _poolObjs.Count)
            {
                return _poolObjs[index];
            }
            else
            {
                return null;
            }
        }

        public PoolObj GetFreeObj()
        {
            // The scan starts at a random index and wraps around to the front, so picks are spread
            // over the pool instead of always taking the first free entry. For example, with 5
            // objects and a start index of 3, it checks 3, 4, 0, 1 and 2. It returns null when no
            // entry is free, and also when the pool is empty.
            int index = Random.Range(0, _poolObjs.Count);
            for (int i = index; i < _poolObjs.Count; i++)
            {
                if (_poolObjs[i].Free)
                {
                    return _poolObjs[i];
                }
            }
            for (int i = 0; i < index; i++)
            {
                if (_poolObjs[i].Free)
                {
                    return _poolObjs[i];
                }
            }
            return null;
        }

        public PoolObj GetObjById(int id)
        {
            for (int i = 0; i < _poolObjs.Count; i++)
            {
                if (_poolObjs[i].Id == id)
                {
                    return _poolObjs[i];
                }
            }
            return null;
        }

        public void AddObj(GameObject obj, PoolObjType type)
        {
            PoolObj poolObj = new PoolObj(obj, type);	
            AddPoolObj(poolObj);
        }

        private void AddPoolObj(PoolObj pobj)
        {
            // An object whose Id is already in the list is silently ignored, so the same object is
            // never pooled twice.
            for (int i = 0; i < _poolObjs.Count; i++)
            {
                if (_poolObjs[i].Id == pobj.Id)
                {
                    return;
                }
            }
            _poolObjs.Add(pobj);
        }
    }
}
