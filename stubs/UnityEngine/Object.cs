// Stand-in for the Unity engine's UnityEngine.Object: identity, names, destruction (a destroyed object
// compares equal to null), Instantiate (clones a hierarchy and re-points references inside it) and the finds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        private string _name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int GetInstanceID()
        {
            return _id;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (other != null && o == null) return false;
            return this == o;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity moves the object only when it is a root or a component on a root and otherwise
            // logs a warning; here the root of any object passed is moved.
            if (go != null) go.transform.root.gameObject.scene = Scene.DontDestroyOnLoadScene;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return Engine.GameObjects.Where(g => g.activeInHierarchy).ToArray();
            return Engine.GameObjects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.Components).Where(c => type.IsInstanceOfType(c)).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, false, position, rotation);
        }

        private static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // Objects that are neither GameObjects nor components get a shallow copy here, so
                // lists and class-typed fields stay shared with the original and non-serialized
                // fields keep their values; Unity's copy goes through serialization.
                var copy = (Object)original.MemberwiseClone();
                copy.destroyed = false;
                typeof(Object).GetField("_id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, ++_nextId);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            using (Engine.HoldAwake())
            {
                clone = CloneHierarchy(sourceGo, map);
                clone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component c && !(c is Transform)) CopySerializedFields(c, pair.Value, map, 0);
                }
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            return original is GameObject ? clone : (Object)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.SetActiveSelfSilently(source.activeSelf);
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyLocalValues(source.transform);
            foreach (var c in source.Components)
            {
                if (c is Transform) continue;
                var copy = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                map[c] = copy;
            }
            foreach (Transform child in source.transform)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static readonly HashSet<Type> EngineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour)
        };

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.Attributes.HasFlag(FieldAttributes.NotSerialized) || f.IsLiteral) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && !EngineBases.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) yield return f;
                }
            }
        }

        private static void CopySerializedFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                var value = f.GetValue(source);
                var engineField = f.DeclaringType.Assembly == typeof(Object).Assembly;
                if (engineField || value == null || CanSerialize(value.GetType())) f.SetValue(target, CopyValue(value, map, depth));
            }
        }

        // The kinds of value a scene or prefab keeps for a script's field; others keep the script's own initial value.
        internal static bool CanSerialize(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 && CanSerialize(type.GetElementType());
            // Nested lists and jagged arrays pass here; Unity's serializer skips nested container
            // types.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(type.GetGenericArguments()[0]);
            // Any struct counts here; Unity keeps a custom struct only when it is marked
            // Serializable.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType
                || typeof(Object).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            // Past ten levels of nesting the original value is shared with the clone; Unity stops
            // serializing at a depth limit of ten and warns.
            if (depth > 10) return value;
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false))
            {
                // The copy takes the value's runtime type, so a derived instance in a base-typed
                // field stays derived; Unity's plain serialization rebuilds the field's declared
                // type.
                var copy = Activator.CreateInstance(type, true);
                CopySerializedFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
