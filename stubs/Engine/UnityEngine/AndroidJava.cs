// Stand-in for UnityEngine: the Java bridge (AndroidJavaObject, AndroidJavaClass), dispatching by Java class name to the
// C# class that carries [JavaClass(name)], and com.unity3d.player.UnityPlayer (currentActivity, UnitySendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Type> javaTypes = new Dictionary<string, Type>();
        readonly Type type;
        readonly object instance;

        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }
        public AndroidJavaObject(string className, params object[] args)
        {
            type = JavaType(className);
            instance = Activator.CreateInstance(type, Unwrap(args));
        }

        internal static Type JavaType(string className)
        {
            Type t;
            if (javaTypes.TryGetValue(className, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a != typeof(Object).Assembly && !Array.Exists(a.GetReferencedAssemblies(), n => n.Name == "UnityEngine")) continue;
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
                foreach (Type c in all)
                {
                    JavaClassAttribute attr = c == null ? null : (JavaClassAttribute)Attribute.GetCustomAttribute(c, typeof(JavaClassAttribute));
                    if (attr != null && attr.Name == className) t = c;
                }
            }
            if (t == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
            return javaTypes[className] = t;
        }

        static object[] Unwrap(object[] args)
        {
            object[] r = (object[])(args ?? new object[0]).Clone();
            for (int i = 0; i < r.Length; i++) if (r[i] is AndroidJavaObject) r[i] = ((AndroidJavaObject)r[i]).instance;
            return r;
        }

        static T Wrap<T>(object r)
        {
            if (r == null) return default(T);
            if (typeof(T) == typeof(AndroidJavaObject) && !(r is AndroidJavaObject)) return (T)(object)new AndroidJavaObject(r.GetType(), r);
            return (T)r;
        }

        // The first method with that name and number of arguments.
        object Invoke(object target, string method, object[] args)
        {
            args = Unwrap(args);
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo m in type.GetMethods(flags))
                if (m.Name == method && m.GetParameters().Length == args.Length)
                    return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            // A missing method, class or static field throws a plain Exception carrying the Java
            // error's name, where Unity throws AndroidJavaException.
            throw new Exception("java.lang.NoSuchMethodError: " + type.Name + "." + method);
        }

        public void Call(string methodName, params object[] args) { Invoke(instance, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(instance, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(null, methodName, args)); }
        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (f != null) return Wrap<T>(f.GetValue(null));
            PropertyInfo p = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (p != null) return Wrap<T>(p.GetValue(null));
            throw new Exception("java.lang.NoSuchFieldError: " + type.Name + "." + fieldName);
        }
        /// <summary>
        /// An empty body: there is no Java reference to release, unlike Unity, where Dispose frees
        /// the object's reference on the Java side.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaType(className), null) { }
    }

    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        // Stands for the running activity, handed to the native stand-ins as their context.
        public static readonly object currentActivity = new object();

        // A native callback: GameObject.Find(obj).SendMessage(method, message) on the next frame.
        public static void UnitySendMessage(string obj, string method, string message)
        {
            EngineHost.RunOnNextFrame(() =>
            {
                GameObject g = GameObject.Find(obj);
                // A name that finds no object drops the message silently, whereas Unity logs that
                // the object was not found.
                if (g != null) g.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
            });
        }
    }
}
