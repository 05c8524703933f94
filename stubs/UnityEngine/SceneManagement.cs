// Stand-in for the Unity engine's scenes. A scene is built from the player's scene table (SceneManager.Table:
// a name and the code that creates its objects); loading gives each null serialized reference of its scripts a
// blank object of the declared type, as a scene file would, then wakes the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            // Only 0 or 1 here, as loading is not staged; Unity reports fractions between them
            // while an operation runs.
            get { return isDone ? 1f : 0f; }
        }

        /// <summary>
        /// A handler added after the operation has finished is never called here, whereas Unity
        /// calls such a handler at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal static readonly Scene DontDestroyOnLoadScene = new Scene { handle = -1, name = "DontDestroyOnLoad" };

        public int handle { get; internal set; }

        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            var self = this;
            return Engine.GameObjects.Where(g => g.transform.parent == null && g.scene == self).ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.handle == b.handle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.handle != b.handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.handle == handle;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneManager
    {
        // The player's scene table: for each scene name, the code that creates the scene's objects.
        public static readonly Dictionary<string, Action> Table = new Dictionary<string, Action>();

        internal static readonly List<Scene> Loaded = new List<Scene>();
        internal static Scene SceneBeingBuilt;
        private static int _nextHandle;

        /// <summary>
        /// The scene is built and its scripts woken before this returns, unlike Unity, which
        /// finishes loading in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // A scene that is not in the table throws here, where Unity logs the error and loads
            // nothing.
            if (!Table.TryGetValue(sceneName, out var build))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it is not in the player's scene table.");
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in Loaded.ToList()) Unload(old);
            }
            var scene = new Scene { handle = ++_nextHandle, name = sceneName };
            Loaded.Add(scene);
            var before = new HashSet<Component>(Engine.GameObjects.SelectMany(g => g.Components));
            using (Engine.HoldAwake())
            {
                SceneBeingBuilt = scene;
                try
                {
                    build();
                }
                finally
                {
                    SceneBeingBuilt = default(Scene);
                }
                var added = new Queue<Component>(Engine.GameObjects.SelectMany(g => g.Components).Where(c => !before.Contains(c)));
                while (added.Count > 0)
                {
                    var component = added.Dequeue();
                    FillReferences(component, component, added, 0);
                }
            }
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var operation = new AsyncOperation();
            Engine.AtNextFrame(() =>
            {
                Unload(scene);
                operation.Finish();
            });
            return operation;
        }

        private static void Unload(Scene scene)
        {
            foreach (var go in scene.GetRootGameObjects()) go.DestroyNow();
            Loaded.Remove(scene);
        }

        internal static void Reset()
        {
            Loaded.Clear();
        }

        // A scene file holds a value for every serialized reference: where the table names none, a blank one.
        private static void FillReferences(object target, Component owner, Queue<Component> added, int depth)
        {
            if (depth > 5) return;
            foreach (var field in Object.SerializedFields(target.GetType()))
            {
                if (field.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                var value = field.GetValue(target);
                // Unlike Unity, where an unassigned object reference stays null after loading,
                // such a field gets a blank object here.
                if (value == null || value is Object o && !o)
                {
                    value = Blank(field.FieldType, field.Name, owner, added);
                    if (value != null) field.SetValue(target, value);
                }
                if (value != null && !(value is Object) && !value.GetType().IsValueType && value.GetType().IsDefined(typeof(SerializableAttribute), false))
                    FillReferences(value, owner, added, depth + 1);
            }
        }

        // How many blank placeholders an array of missing art (or of records holding art) gets.
        private const int Placeholders = 64;

        private static object Blank(Type type, string fieldName, Component owner, Queue<Component> added)
        {
            if (type == typeof(string)) return "";
            var isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            var element = type.IsArray ? type.GetElementType() : isList ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                // The objects placed under the script and named after the field; missing art: blank placeholders.
                var items = Named(fieldName, owner).Select(g => Of(g, element)).Where(c => c != null).ToList();
                var isArt = typeof(Object).IsAssignableFrom(element) && !typeof(Component).IsAssignableFrom(element) && element != typeof(GameObject) && !element.IsAbstract;
                var isRecord = element.IsValueType && !element.IsPrimitive && !element.IsEnum && element.IsDefined(typeof(SerializableAttribute), false);
                for (var i = 0; (isArt || isRecord) && i < Placeholders; i++)
                {
                    var item = New(element);
                    if (isRecord) FillReferences(item, owner, added, 1);
                    items.Add(item);
                }
                if (isList)
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var item in items) list.Add(item);
                    return list;
                }
                var array = Array.CreateInstance(element, items.Count);
                for (var i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            var named = Named(fieldName, owner).Select(g => Of(g, type)).FirstOrDefault(c => c != null);
            if (named != null) return named;
            if (type == typeof(GameObject)) return Child(fieldName, owner, Type.EmptyTypes);
            if (typeof(Component).IsAssignableFrom(type))
            {
                // A reference to another scene object: a manager, controller or camera at the top of a loaded scene.
                var isScene = (typeof(MonoBehaviour).IsAssignableFrom(type) || type == typeof(Camera)) && !IsPrefab(fieldName);
                var existing = !isScene ? null : Engine.GameObjects.Where(g => g.transform.parent == null).SelectMany(g => g.Components).FirstOrDefault(type.IsInstanceOfType);
                if (existing != null || type.IsAbstract) return existing;
                var child = Child(fieldName, owner, typeof(Transform).IsAssignableFrom(type) ? new[] { type } : Type.EmptyTypes);
                if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
                var component = child.AddComponent(type);
                added.Enqueue(component);
                return component;
            }
            if (typeof(Object).IsAssignableFrom(type)) return type.IsAbstract ? null : New(type);
            if (!type.IsValueType && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)) return New(type);
            return null;
        }

        // As a scene file's reader does: a type with no constructor of its own is made without one.
        private static object New(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            return Activator.CreateInstance(type, true);
        }

        private static IEnumerable<GameObject> Named(string fieldName, Component owner)
        {
            var name = fieldName.TrimStart('_');
            return owner.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).Where(g => g != owner.gameObject && string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static object Of(GameObject g, Type type)
        {
            if (type == typeof(GameObject)) return g;
            return typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
        }

        // A prefab is an asset, not a live object: its blank waits under an inactive holder, and its clones play.
        private static bool IsPrefab(string fieldName)
        {
            return fieldName.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase);
        }

        private static GameObject Child(string fieldName, Component owner, Type[] components)
        {
            var child = new GameObject(fieldName.TrimStart('_'), owner.transform is RectTransform ? components.Append(typeof(RectTransform)).Distinct().ToArray() : components);
            var parent = owner.transform;
            if (IsPrefab(fieldName))
            {
                parent = new GameObject("Prefabs").transform;
                parent.gameObject.SetActive(false);
                parent.SetParent(owner.transform, false);
            }
            child.transform.SetParent(parent, false);
            return child;
        }
    }
}
