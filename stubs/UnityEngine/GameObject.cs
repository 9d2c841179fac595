// Stand-in for the Unity engine (UnityEngine), which does not run here: GameObject, its component
// list, the static registry of live objects, and Unity's reflection-found messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private bool m_active = true;
        private readonly List<Component> m_asleep = new List<Component>();

        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { owner = this };
            this.components.Add(transform);
            live.Add(this);
            foreach (Type t in components)
                AddComponent(t);
        }

        public void SetActive(bool value)
        {
            m_active = value;
            Wake(true);
        }

        public static GameObject Find(string name) => live.FirstOrDefault(go => !go.destroyed && go.name == name);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // As in Unity, Awake runs at once on an object active in the hierarchy; on an inactive one it
        // waits until the object becomes active (SetActive on it or a parent), then runs once.
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (c is MonoBehaviour)
                m_asleep.Add(c);
            Wake(false);
            return c;
        }

        private void Wake(bool a_children)
        {
            if (!activeInHierarchy)
                return;
            while (m_asleep.Count > 0)
            {
                Component c = m_asleep[0];
                m_asleep.RemoveAt(0);
                if (!c.destroyed)
                    Messages.Send(c, "Awake", null);
            }
            for (int i = 0; a_children && i < transform.children.Count; i++)
                transform.children[i].gameObject.Wake(true);
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => Collect<T>(false, true).ToArray();
        public T GetComponentInChildren<T>() => Collect<T>(true, false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(true, includeInactive).ToArray();

        // Self first, then the children in order, depth first.
        private List<T> Collect<T>(bool children, bool includeInactive, List<T> found = null)
        {
            found = found ?? new List<T>();
            if (!includeInactive && !activeInHierarchy)
                return found;
            found.AddRange(components.Where(c => !c.destroyed).OfType<T>());
            if (children)
            {
                foreach (Transform child in transform.children.ToArray())
                    child.gameObject.Collect(true, includeInactive, found);
            }
            return found;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        // Calls the method (any access, with the value if it takes one) on every MonoBehaviour here.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && c is MonoBehaviour)
                    received |= Messages.Send(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        // OnDestroy on every component of the tree, then detach and forget it.
        internal void DestroyTree()
        {
            if (destroyed)
                return;
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyTree();
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                    Messages.Send(c, "OnDestroy", null);
                c.destroyed = true;
            }
            transform.SetParent(null);
            destroyed = true;
            live.Remove(this);
        }
    }

    // Unity messages (Awake, Start, Update, OnGUI, OnDestroy, SendMessage targets): found by name on
    // the runtime type, any access, the most-derived declaration first.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo found;
            if (cache.TryGetValue((type, name), out found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            }
            return cache[(type, name)] = found;
        }

        // Calls the message if declared; exceptions are logged and kept in Engine.Errors, as Unity
        // logs them. A message returning IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
        internal static bool Send(object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
                return false;
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
                if (m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine && target is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Engine.Report(e, target.GetType().Name + "." + name);
            }
            return true;
        }
    }
}
