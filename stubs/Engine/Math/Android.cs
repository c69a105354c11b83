// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass: no Java here; each keeps what it is given
// (set fields, calls made) and answers with stored values, an empty AndroidJavaObject, or default.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public readonly string className;
        // Values a host stores for Get/GetStatic/Call/CallStatic to return, by field or method name.
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();
        // Every call made on this object: the method name followed by its arguments.
        public readonly List<object[]> calls = new List<object[]>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected T Answer<T>(string name)
        {
            object v;
            if (values.TryGetValue(name, out v) && v is T) return (T)v;
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
                return (T)(object)new AndroidJavaObject(name);
            return default(T);
        }

        protected void Record(string name, object[] args)
        {
            object[] call = new object[(args == null ? 0 : args.Length) + 1];
            call[0] = name;
            if (args != null) Array.Copy(args, 0, call, 1, args.Length);
            calls.Add(call);
        }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(methodName); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Android
{
    // Nothing in this namespace is called; the type lets `using UnityEngine.Android;` resolve.
    public static class Permission { }
}
