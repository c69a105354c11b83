// Stand-in for Unity's GameObject: a named node with a transform and components, activation,
// lookup by name or path, and component lookup (also by interface).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool kept;
        internal string sceneName;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            sceneName = SceneManager.activeName;
            // Every object gets a RectTransform here, UI or not; in Unity only UI objects have a
            // RectTransform and all others get a plain Transform.
            var t = new RectTransform();
            t.gameObjectField = this;
            components.Add(t);
            Host.Register(this);
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            // A destroyed object ignores SetActive in this stub; in Unity any use of a destroyed
            // GameObject throws a MissingReferenceException.
            if (destroyed || value == activeSelfField) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (!was && activeInHierarchy) Activate();
            else if (was && !activeInHierarchy) Deactivate();
        }

        /// <summary>Runs Awake and OnEnable on the active part of the tree.</summary>
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray()) Host.Awaken(c);
            foreach (var c in components.ToArray()) if (c is Behaviour b && b.enabled) Host.Call(c, "OnEnable");
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (var c in components.ToArray()) if (c is Behaviour b && b.enabled && b.awoken) Host.Call(c, "OnDisable");
            foreach (Transform child in transform.children.ToArray()) if (child.gameObject.activeSelfField) child.gameObject.Deactivate();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectField = this;
            components.Add(c);
            if (activeInHierarchy)
            {
                Host.Awaken(c);
                if (c is Behaviour b && b.enabled) Host.Call(c, "OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// Components without a parameterless method of that name are passed over in silence here;
        /// Unity's SendMessage by default logs an error when no component receives the message.
        /// </summary>
        public void SendMessage(string methodName) { foreach (var c in components.ToArray()) Host.Call(c, methodName); }

        /// <summary>
        /// Finds an active object by name, or by a path such as "Canvas/Panel" ("/Canvas/Panel"
        /// starts at a root object).
        /// </summary>
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in Host.AllObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && (!fromRoot || t.parent == null)) return go;
            }
            return null;
        }
    }
}
