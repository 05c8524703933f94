using UnityEngine;

namespace TaldeNor.DesignPatterns
{
    /// <summary>
    /// Base of the components that exist once. Instance is the scene's T: the one that woke
    /// first, else the first found, else a new object named after T carrying a new T. A destroyed
    /// instance compares equal to null, so the next read looks again.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this as T;
            }
        }
    }
}
