using UnityEngine;

namespace ClashOfClickers.Pooling
{
    /// <summary>
    /// One pooled object: the scene object, its kind, and whether it is free to be taken. Its Id
    /// is the object's instance id, by which the pool finds it again on release.
    /// </summary>
    public class PoolObj
    {
        private GameObject _obj;
        private PoolObjType _type;
        private bool _free = true;

        public PoolObj(GameObject obj, PoolObjType type)
        {
            _obj = obj;
            _type = type;
        }

        public GameObject Obj
        {
            get { return _obj; }
        }

        public PoolObjType Type
        {
            get { return _type; }
        }

        public int Id
        {
            get { return _obj.GetInstanceID(); }
        }

        public bool Free
        {
            get { return _free; }
        }

        public void UseObj()
        {
            _free = false;
        }

        public void UnuseObj()
        {
            _free = true;
        }
    }
}
