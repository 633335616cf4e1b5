using UnityEngine;

namespace Cross
{
    /// <summary>
    /// Static access to one Java class of the app's Android plug-in, named by the derived class.
    /// </summary>
    public abstract class AndroidBase<T> where T : AndroidBase<T>, new()
    {
        protected abstract string ClassName { get; }

        static string _javaClassName;
        static string JavaClassName
        {
            get { return _javaClassName ?? (_javaClassName = new T().ClassName); }
        }

        /// <summary>
        /// Java calls are skipped off the device.
        /// </summary>
        protected static bool Skip
        {
            get
            {
#if UNITY_ANDROID && !UNITY_EDITOR
                return false;
#else
                return true;
#endif
            }
        }

        protected static bool ExistAndroidJavaObject
        {
            get
            {
                try
                {
                    using (new AndroidJavaClass(JavaClassName)) return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        protected static TResult CallStatic<TResult>(string methodName, params object[] args)
        {
            using (var javaClass = new AndroidJavaClass(JavaClassName))
            {
                return javaClass.CallStatic<TResult>(methodName, args);
            }
        }
    }
}
