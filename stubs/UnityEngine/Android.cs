// Stand-in for UnityEngine's Android bridge (AndroidJavaClass/AndroidJavaObject): calls go to Java-side stand-ins registered by class name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A Java-side stand-in: what a Java object answers to Call and to a field read.</summary>
    public interface IJavaObject
    {
        object Call(string method, object[] args);
        object Get(string field);
    }

    public class AndroidJavaObject : IDisposable
    {
        internal IJavaObject impl;

        /// <summary>For stand-ins: a Java object backed by the given implementation.</summary>
        public AndroidJavaObject(IJavaObject impl) { this.impl = impl; }

        // As Unity: `new AndroidJavaObject("java.class.Name", args)` makes an instance through the registered class's "<init>" call.
        public AndroidJavaObject(string className, params object[] args)
        {
            var cls = AndroidJavaClass.Lookup(className);
            var made = cls.Call("<init>", args ?? new object[0]);
            impl = made is AndroidJavaObject o ? o.impl : made as IJavaObject ?? cls;
        }

        protected AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => Cast<ReturnType>(Invoke(methodName, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Cast<ReturnType>(Invoke(methodName, args));
        public FieldType Get<FieldType>(string fieldName) => Cast<FieldType>(Target.Get(fieldName));
        public FieldType GetStatic<FieldType>(string fieldName) => Cast<FieldType>(Target.Get(fieldName));
        public void Set<FieldType>(string fieldName, FieldType val) => Invoke("set:" + fieldName, new object[] { val });
        public void Dispose() { }

        IJavaObject Target => impl ?? throw new Exception("java.lang.NullPointerException: AndroidJavaObject without a Java object");
        object Invoke(string method, object[] args) => Target.Call(method, args ?? new object[0]);

        internal static T Cast<T>(object v)
        {
            if (v == null) return default(T);
            if (v is T t) return t;
            if (typeof(T) == typeof(AndroidJavaObject) && v is IJavaObject j) return (T)(object)new AndroidJavaObject(j);
            if (typeof(T) == typeof(string)) return (T)(object)v.ToString();
            return (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, IJavaObject> registry = new Dictionary<string, IJavaObject>();

        /// <summary>Registers the Java-side stand-in for a class: its static methods and fields.</summary>
        public static void Register(string className, IJavaObject statics) { lock (registry) registry[className] = statics; }

        internal static IJavaObject Lookup(string className)
        {
            lock (registry)
                if (registry.TryGetValue(className, out var s)) return s;
            throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public AndroidJavaClass(string className) { impl = Lookup(className); }
    }
}
