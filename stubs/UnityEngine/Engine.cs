// Stand-in for the Unity engine (UnityEngine), which does not run here: the driver that plays
// Unity's part for a host or a test. Nothing in the game's code calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 1f / 30f;

        // Exceptions thrown by messages (Awake, Start, Update, OnGUI, OnDestroy, SendMessage) and
        // coroutines: logged to Console.Error and kept here, as Unity logs them and goes on.
        public static readonly List<Exception> Errors = new List<Exception>();

        // Where Resources.Load looks.
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // One frame: time, Start/Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines.
        public static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = FixedStep;
            Time.time = Time.frameCount * FixedStep;
            Application.TickLoading();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    Messages.Send(b, "Start", null);
                }
            }
            Call("Update");
            ResumeCoroutines(false);
            Call("LateUpdate");
            GUIRecord.BeginPass();
            Call("OnGUI");
            GUIRecord.EndPass();
            ResumeCoroutines(true);
        }

        // The live GameObjects at the top of the scene, for a host that shows what is on screen.
        public static List<GameObject> Roots() => GameObject.live.Where(go => go.transform.parent == null).ToList();

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Frame();
        }

        // Runs frames until the condition holds (true) or maxFrames have run (false); sleepMs of real
        // time between frames lets WWW requests finish.
        public static bool FramesUntil(Func<bool> condition, int maxFrames = 1000, int sleepMs = 0)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Frame();
                if (sleepMs > 0)
                    Thread.Sleep(sleepMs);
            }
            return condition();
        }

        // Destroys every live GameObject (running OnDestroy) and clears all engine state and logs.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.live.ToArray())
                Object.Destroy(go);
            GameObject.live.Clear();
            coroutines.Clear();
            Application.loading.Clear();
            AudioSource.Played.Clear();
            AudioListener.volume = 1;
            AndroidJavaObject.Calls.Clear();
            Screen.ResetDefaults();
            GUI.skin = null;
            GUI.color = Color.white;
            GUIRecord.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Errors.Clear();
        }

        internal static void Report(Exception e, string where)
        {
            Console.Error.WriteLine("[Exception] in " + where + ": " + e);
            Errors.Add(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            c.Step();
            if (!c.done)
                coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner)))
                c.done = true;
        }

        // A snapshot, so behaviours added or destroyed meanwhile do not disturb the pass.
        private static List<MonoBehaviour> Behaviours() => GameObject.live.ToArray().SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>().ToList();
        private static bool Alive(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        private static void Call(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && Alive(b))
                    Messages.Send(b, message, null);
            }
        }

        // Coroutines of destroyed or inactive behaviours stop.
        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                    continue;
                if (c.owner.destroyed || c.owner.gameObject == null || !c.owner.gameObject.activeInHierarchy)
                    c.done = true;
                else if (c.Ready(endOfFrame))
                    c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
