// Stand-in for the Unity engine (UnityEngine), which does not run here: the base Object with Unity's
// "destroyed compares equal to null" rule, ScriptableObject and small attribute/enum types.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool dontDestroyOnLoad;

        public virtual string name { get; set; }

        // A GameObject: OnDestroy on all its (and its children's) components, then detached.
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Component c)
                c.DestroyComponent();
            else if (!ReferenceEquals(obj, null))
                obj.destroyed = true;
        }

        // Recorded only: Engine.Reset destroys everything anyway.
        public static void DontDestroyOnLoad(Object obj)
        {
            if (obj != null)
                obj.dontDestroyOnLoad = true;
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // As in Unity: null and destroyed objects compare equal to null.
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other == null ? destroyed : ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
