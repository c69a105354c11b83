// Stand-in for Unity's UnityEngine.Object: names, instance ids, destroy (a destroyed object equals
// null), Instantiate by copying the object tree, DontDestroyOnLoad and FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object o) { Destroy(o, 0f); }

        /// <summary>Destroys at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object o, float t)
        {
            if (IsNull(o)) return;
            Host.ScheduleDestroy(o, Time.time + t);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            // This stub marks the root of whatever tree the object sits in, so passing a child
            // keeps its whole tree. Unity's DontDestroyOnLoad only acts on root GameObjects, or on
            // components of root GameObjects, and otherwise logs a warning and keeps nothing.
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Host.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (var c in go.components) if (c is T t && !(c is Behaviour b && !b.enabled)) found.Add(t);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // worldPositionStays is ignored in this stub, and the clone is always parented keeping
            // its local position, rotation and scale. Unity does that only when the flag is false;
            // with true, Unity keeps the clone's world placement instead.
            return (T)Clone(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, position, rotation);
        }

        public static Object Instantiate(Object original) { return Clone(original, null, null, null); }

        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, position, rotation); }

        /// <summary>
        /// Copies the tree of a GameObject (or of a component's GameObject) with its components:
        /// engine components keep all their state, scripts their serialized fields (public or
        /// [SerializeField]); references into the copied tree point at the copies.
        /// </summary>
        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var asset = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, asset, original.GetType(), new Dictionary<object, object>());
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<object, object>();
            var copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), map);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (copy.activeInHierarchy) copy.Activate();
            return original is GameObject ? (Object)copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            copy.activeSelfField = source.activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObjectField = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == engineAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.Name == "gameObjectField" || f.Name == "started" || f.Name == "awoken") continue;
                    if (!engine && (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || !Serialized(f.FieldType))) continue;
                    if (f.IsNotSerialized) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map, engine));
                }
            }
        }

        /// <summary>Whether Unity would copy a script's field of this type (dictionaries, delegates and plain classes stay as the copy's constructor made them).</summary>
        static bool Serialized(Type t)
        {
            if (t.IsArray) return Serialized(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object Remap(object value, Dictionary<object, object> map, bool engine)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, engine), i);
                return copy;
            }
            var vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(vt.GetGenericArguments()[0]))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value) list.Add(Remap(item, map, engine));
                return list;
            }
            // Every UnityEvent comes out as a new, empty event in this stub, so listeners set up
            // on the original are lost. Unity copies an event's persistent listeners to the clone.
            if (value is UnityEngine.Events.UnityEventBase) return Activator.CreateInstance(vt);
            if (engine && !vt.IsValueType && !(value is Object) && !(value is string) && !(value is Delegate)
                && vt.Assembly == engineAssembly && vt.GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance(vt);
            // For script fields, any value that is not an Object or a list or array of Objects is
            // handed over as the same reference. So a List<int>, a non-Object array or a
            // [Serializable] class instance ends up shared by the original and the clone, while
            // Unity's Instantiate gives the clone its own copies of such serialized data.
            return value;
        }
    }
}
