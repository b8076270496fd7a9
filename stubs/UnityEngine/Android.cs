// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass: every call goes to PlatformHandler (class, method, args).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static Func<string, string, object[], object> PlatformHandler;

        readonly string m_strClass;

        /// <summary>
        /// The constructor ignores its args and creates no Java object. Unity's AndroidJavaObject
        /// passes them to the Java class's constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            m_strClass = className;
        }

        object Route(string strMethod, object[] args)
        {
            Func<string, string, object[], object> h = PlatformHandler;
            return h == null ? null : h(m_strClass, strMethod, args);
        }

        static T As<T>(object o)
        {
            if (o == null)
            {
                return default(T);
            }
            return o is T ? (T)o : (T)Convert.ChangeType(o, typeof(T));
        }

        public void Call(string methodName, params object[] args)
        {
            Route(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return As<T>(Route(methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return As<T>(Route(fieldName, new object[0]));
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
