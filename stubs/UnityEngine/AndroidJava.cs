// Stands in for the engine's bridge to the device's Java side (AndroidJavaObject, AndroidJavaClass).
// Off Android creating one throws, as it does off the device. On Android (as the host sets it) each
// call is recorded in AndroidJavaObject.Calls, e.g. "a.B.method(x, 1)"; object results are new
// AndroidJavaObjects named by the expression that gave them, other results are default.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();

        // The Java class name, or for a returned object the call that returned it.
        protected readonly string javaName;

        internal AndroidJavaObject(string javaName)
        {
            if (Application.platform != RuntimePlatform.Android)
                throw new Exception("JNI: " + javaName + ": there is no Java VM off an Android device");
            this.javaName = javaName;
        }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }

        protected string Record(string member, object[] args)
        {
            string call = javaName + "." + member + (args == null ? "" : "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");
            Calls.Add(call);
            return call;
        }

        protected static T Result<T>(string call) =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(call) : default(T);

        public void Dispose() { }

        public override string ToString() => javaName;

        // Host: EngineHost.Reset empties the recorded calls.
        internal static void Reset() { Calls.Clear(); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Record(methodName, args));
        public T GetStatic<T>(string fieldName) => Result<T>(Record(fieldName, null));
    }
}
