// Stand-in for the Unity engine (not Unity's code): the Java bridge. A call on an AndroidJavaClass
// reaches the Java-side stand-in in stubs/Android (namespace Android) by the class's simple name
// and the method's name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly Type javaSide;
        readonly object instance;

        protected AndroidJavaObject(string className, bool isClass, object[] args)
        {
            javaSide = FindClass(className) ?? throw new AndroidJavaException($"java.lang.ClassNotFoundException: {className}");
            if (!isClass) instance = Activator.CreateInstance(javaSide, args);
        }
        internal AndroidJavaObject(object instance) { this.instance = instance; javaSide = instance.GetType(); }

        static Type FindClass(string className)
        {
            var simple = className.Substring(className.LastIndexOf('.') + 1);
            return typeof(AndroidJavaObject).Assembly.GetTypes().FirstOrDefault(t => t.Namespace == "Android" && t.Name == simple);
        }

        object Invoke(object target, string methodName, object[] args)
        {
            var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            // This stub picks the first public method with that name and that number of arguments
            // and then converts each argument to its parameter type. Unity instead builds a Java
            // signature from the types of the arguments it is given.
            var m = javaSide.GetMethods(flags).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException($"java.lang.NoSuchMethodError: no method '{methodName}' with {args.Length} arguments in {javaSide.Name}");
            try { return m.Invoke(target, args.Select((a, i) => ConvertTo(a, m.GetParameters()[i].ParameterType)).ToArray()); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.Message); }
        }

        static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (value is AndroidJavaObject o && type.IsInstanceOfType(o.instance)) return o.instance;
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        static T Result<T>(object r)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return r == null ? default : (T)(object)new AndroidJavaObject(r);
            return r == null ? default : (T)ConvertTo(r, typeof(T));
        }

        public void CallStatic(string methodName, params object[] args) => Invoke(null, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Invoke(null, methodName, args));
        /// <summary>
        /// Disposing releases nothing in this stub, whereas Unity's Dispose frees the object's
        /// reference on the Java side.
        /// </summary>
        public void Dispose() { }

        /// <summary>What the Java side's UnitySendMessage does: the method on the active object of that name, on a later frame.</summary>
        internal static void SendMessage(string objectName, string methodName, string message) =>
            Engine.Post(() =>
            {
                var go = GameObject.Find(objectName);
                if (go == null) Debug.Log($"[UnitySendMessage] no active object '{objectName}' for {methodName}");
                else go.SendMessage(methodName, message);
            });
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true, null) { }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }
}
