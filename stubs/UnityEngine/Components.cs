// Stand-in for the Unity engine (UnityEngine), which does not run here: Component, Transform,
// Behaviour and MonoBehaviour (coroutines are run by Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public AudioSource audio => GetComponent<AudioSource>();

        // In Unity a component's name and tag are its GameObject's.
        public override string name
        {
            get => owner == null ? base.name : owner.name;
            set
            {
                if (owner == null)
                    base.name = value;
                else
                    owner.name = value;
            }
        }

        public string tag { get => owner.tag; set => owner.tag = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);

        internal void DestroyComponent()
        {
            if (this is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed (" + name + ")");
                return;
            }
            if (this is MonoBehaviour)
                Messages.Send(this, "OnDestroy", null);
            destroyed = true;
            owner?.components.Remove(this);
        }
    }

    // Positions only: position = parent's position + localPosition (no rotation or scale math).
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform m_parent;

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get => m_parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.position + localPosition;
            set => localPosition = m_parent == null ? value : value - m_parent.position;
        }

        // Like Unity, re-parenting keeps the world position; null makes it a root.
        public void SetParent(Transform value)
        {
            for (Transform p = value; p != null; p = p.m_parent)
            {
                if (p == this)
                    return;
            }
            Vector3 world = position;
            m_parent?.children.Remove(this);
            m_parent = value;
            value?.children.Add(this);
            position = world;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // The first step runs at once, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public Coroutine StartCoroutine(string methodName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
                if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                    return StartCoroutine((IEnumerator)m.Invoke(this, null));
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started! (" + GetType().Name + ")");
            return null;
        }
    }
}
