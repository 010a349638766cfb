// Stand-in for Unity's Android plug-in bridge (AndroidJavaClass/AndroidJavaObject): every call is logged, none reaches a device; no ad is shown, nothing is paid.
using System;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Log(methodName, args);
            // The runnable runs at once on the calling thread, while Unity hands it to Android's
            // UI thread.
            if (methodName == "runOnUiThread" && args.Length > 0 && args[0] is AndroidJavaRunnable run) run();
        }

        public T Call<T>(string methodName, params object[] args) => Result<T>(methodName, args);

        public void CallStatic(string methodName, params object[] args) => Log(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(methodName, args);

        public T GetStatic<T>(string fieldName) => Result<T>(fieldName, null);

        public void Dispose()
        {
        }

        // A default value, or a new stand-in object named after the member so calls can chain.
        T Result<T>(string member, object[] args)
        {
            Log(member, args);
            // Any other result is the type's default here (null, 0, false), where Unity returns
            // the Java method's value.
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(member);
            return default;
        }

        void Log(string member, object[] args)
        {
            string list = args == null ? "" : string.Join(", ", args.Select(Format));
            Debug.Log("[Android stand-in] " + className + "." + member + "(" + list + ")");
        }

        static string Format(object a)
        {
            switch (a)
            {
                case null: return "null";
                case string s: return "\"" + s + "\"";
                case AndroidJavaObject o: return o.className;
                case AndroidJavaRunnable _: return "runnable";
                case Array arr: return "[" + string.Join(", ", arr.Cast<object>().Select(Format)) + "]";
                default: return Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
