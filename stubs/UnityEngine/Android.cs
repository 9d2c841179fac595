// Stand-in for the Unity engine (UnityEngine), which does not run here: AndroidJavaObject and
// AndroidJavaClass. There is no JVM: calls are logged in AndroidJavaObject.Calls and return default.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // Stand-in only: "new Class(args)", "Class.method(args)" and "Class.field()", in order.
        public static readonly List<string> Calls = new List<string>();
        private readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
            Record("new " + className, args);
        }

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        public void CallStatic(string methodName, params object[] args) => Call<object>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);
        public T GetStatic<T>(string fieldName) => Call<T>(fieldName);

        public void Dispose()
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(m_className + "." + methodName, args);
            return default(T);
        }

        private static void Record(string what, object[] args) => Calls.Add(what + "(" + string.Join(", ", args ?? new object[0]) + ")");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
