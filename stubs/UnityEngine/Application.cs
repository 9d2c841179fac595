// Stand-in for the Unity engine (UnityEngine), which does not run here: Time, Application, Screen,
// SleepTimeout, Debug, AsyncOperation and RuntimePlatform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform
    {
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        IPhonePlayer = 8,
        Android = 11
    }

    public class Application
    {
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isWebPlayer => false;
        /// <summary>
        /// Always Android in this stub, whereas Unity reports the platform the player is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        // Raw files read with WWW("file://…"); here the same folder as Resources.
        public static string streamingAssetsPath => Engine.ResourcesRoot;

        /// <summary>
        /// Does nothing in this stub; in Unity's web player it calls the named JavaScript function
        /// of the hosting page.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
        }

        // There are no scenes here: the operation finishes after AsyncOperation.Frames frames.
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation();
            loading.Add(op);
            return op;
        }

        internal static void TickLoading()
        {
            foreach (AsyncOperation op in loading.ToArray())
            {
                op.progress = Math.Min(1f, ++op.frames / (float)AsyncOperation.Frames);
                op.isDone = op.frames >= AsyncOperation.Frames;
                if (op.isDone)
                    loading.Remove(op);
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal const int Frames = 60;
        internal int frames;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public class Screen
    {
        /// <summary>
        /// Fixed values here that any code can set; Unity reads them from the real display.
        /// </summary>
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
        public static float dpi { get; set; } = 240;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void ResetDefaults() => (width, height, dpi, sleepTimeout) = (960, 640, 240, SleepTimeout.SystemSetting);
    }

    public class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public class Debug
    {
        public static bool isDebugBuild => true;
        // The engine's log goes to standard error; standard output is the host's.
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.Error.WriteLine("[Error] " + message);
    }
}
