// Plain stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass), Unity's Android player
// class and its activity: no Java VM or device; a Java class name reaches the C# stand-in class of that
// full name in this assembly, and calls go to it by reflection.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly object _target;

        internal AndroidJavaObject(object target)
        {
            _target = target;
        }

        public void Call(string method, params object[] args) => Call<object>(method, args);

        // A class's target is its Type, whose methods are called statically.
        public T Call<T>(string method, params object[] args)
        {
            Type type = _target as Type ?? _target.GetType();
            object[] values = args.Select(a => a is AndroidJavaObject o ? o._target : a).ToArray();
            return Back<T>(type.GetMethod(method).Invoke(_target is Type ? null : _target, values));
        }

        public T GetStatic<T>(string field) => Back<T>(((Type)_target).GetField(field).GetValue(null));

        public T CallStatic<T>(string method, params object[] args) => Call<T>(method, args);

        public void Dispose() { }

        static T Back<T>(object value) => (T)(typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(value) : value);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Type.GetType(className, true)) { }
    }
}

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static android.app.Activity currentActivity = new();
    }
}

namespace android.app
{
    public class Activity { }
}
