// Stand-in for Unity's Android bridge: a Java class name resolves to the C# class of the same full
// name in stubs/ (the plugin's stand-in), whose methods are called by name; the plugin calls back
// into an AndroidJavaProxy by method name, as Unity does.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private const BindingFlags k_Methods = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        private readonly Type m_Class;
        private readonly object m_Instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Class = ResolveClass(className);
            m_Instance = Activator.CreateInstance(m_Class, args);
        }

        protected AndroidJavaObject(Type javaClass, object instance)
        {
            m_Class = javaClass;
            m_Instance = instance;
        }

        protected static Type ResolveClass(string className)
        {
            // A class that is not found throws a plain Exception carrying the Java message, where
            // Unity throws AndroidJavaException.
            return typeof(AndroidJavaObject).Assembly.GetType(className)
                ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);

        public T Call<T>(string methodName, params object[] args) => Convert<T>(Invoke(methodName, args));

        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => Convert<T>(Invoke(methodName, args));

        private object Invoke(string methodName, object[] args)
        {
            // Takes the first method with that name and argument count, ignoring argument types,
            // whereas Unity's JNI call matches the full signature.
            MethodInfo method = m_Class.GetMethods(k_Methods).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length)
                ?? throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            return method.Invoke(method.IsStatic ? null : m_Instance, args);
        }

        private static T Convert<T>(object result)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && result != null)
                return (T)(object)new AndroidJavaObject(result.GetType(), result);
            return (T)result;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(ResolveClass(className), null)
        {
        }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        /// <summary>Called by the plugin: runs this proxy's method of that name.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo method = GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            method?.Invoke(this, args);
            return null;
        }
    }
}
