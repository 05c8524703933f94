// Stand-in for the Unity engine's GameObject: active state, tags, layers, components and the finds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = SceneManager.SceneBeingBuilt;
            var rect = components.Contains(typeof(RectTransform));
            Transform t = rect ? new RectTransform() : new Transform();
            t.Attach(this);
            _components.Add(t);
            transform = t;
            Engine.GameObjects.Add(this);
            foreach (var c in components)
            {
                if (c != typeof(RectTransform)) AddComponent(c);
            }
        }

        internal IReadOnlyList<Component> Components
        {
            get { return _components; }
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        private Scene _scene;

        public Scene scene
        {
            get { return transform.parent == null ? _scene : transform.root.gameObject._scene; }
            internal set { _scene = value; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string value)
        {
            // Any string is compared here as plain text; Unity reports an error when the tag is
            // not defined in the project's tag list.
            return tag == value;
        }

        internal void SetActiveSelfSilently(bool value)
        {
            _activeSelf = value;
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf || destroyed) return;
            var before = activeInHierarchy;
            _activeSelf = value;
            if (before != activeInHierarchy) Engine.ActiveChanged(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                {
                    var rect = new RectTransform();
                    rect.Attach(this);
                    rect.TakeOver(transform);
                    _components[0] = rect;
                    transform = rect;
                }
                return transform;
            }
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type a RequireComponent names is added here; Unity also adds the
                // second and third types the attribute can carry.
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            _components.Add(component);
            Engine.ComponentAdded(component);
            return component;
        }

        internal void RemoveComponent(Component component)
        {
            _components.Remove(component);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public Component GetComponent(string type)
        {
            return _components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        }

        public T[] GetComponents<T>()
        {
            return _components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform) Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            return Engine.GameObjects.FirstOrDefault(g => g.activeInHierarchy && (g.name == name || g.transform.Path() == name || g.transform.Path().EndsWith("/" + name)));
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.Cast<Transform>().ToList()) child.gameObject.DestroyNow();
            if (activeInHierarchy) Engine.ActiveChanged(this, false, childrenToo: false);
            foreach (var c in _components.ToList()) c.DestroyNow();
            transform.SetParent(null);
            destroyed = true;
            Engine.GameObjects.Remove(this);
        }
    }
}
