// Stand-in for the Unity engine's bridge to the device's Java side: AndroidJavaObject and
// AndroidJavaClass. Nothing runs; each construction, call, field read and Dispose is recorded ("android").
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
            EngineHost.Record("android", $"new {className}({Describe(args)})");
        }

        protected AndroidJavaObject(string className, bool quiet) { _className = className; }

        public void Call(string methodName, params object[] args) =>
            EngineHost.Record("android", $"{_className}.{methodName}({Describe(args)})");

        /// <summary>Reading a static field: an object field gives a stand-in object of that name; others the default value.</summary>
        public T GetStatic<T>(string fieldName)
        {
            EngineHost.Record("android", $"get {_className}.{fieldName}");
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(_className + "." + fieldName, true);
            return default(T);
        }

        public void Dispose() => EngineHost.Record("android", $"dispose {_className}");

        public override string ToString() => _className;

        static string Describe(object[] args)
        {
            if (args == null) return "";
            return string.Join(", ", args.Select(a =>
                a == null ? "null" :
                a is string s ? "\"" + s + "\"" :
                a is byte[] b ? $"byte[{b.Length}]" :
                a.ToString()));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
            EngineHost.Record("android", $"class {className}");
        }
    }
}
