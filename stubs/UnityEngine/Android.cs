// Stand-in for Unity's Android bridge (Unity engine): AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy, AndroidJavaRunnable, AndroidJavaException,
// AndroidJNI, AndroidJNIHelper, jvalue. As on a desktop player: no Java side answers, every call or static field gives the type's default, unless a stand-in
// for the Java side of the build's plugins is set in AndroidJavaObject.JavaSide (the Player sets one); a Java object it answers (an array) comes
// wrapped in an AndroidJavaObject whose raw object AndroidJNIHelper converts back.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message)
            : base(message)
        {
        }
    }

    public struct jvalue
    {
        public IntPtr l;
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// The Java side: (class name, method name, arguments, return type) to the answer; null
        /// answers give the type's default.
        /// </summary>
        public static Func<string, string, object[], Type, object> JavaSide;

        private readonly string _className;
        private object _javaObject;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Answer<object>(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Answer<object>(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(methodName, args);
        }

        private ReturnType Answer<ReturnType>(string methodName, object[] args)
        {
            Func<string, string, object[], Type, object> javaSide = JavaSide;
            object answer = javaSide == null ? null : javaSide(_className, methodName, args, typeof(ReturnType));
            if (answer != null && typeof(ReturnType) == typeof(AndroidJavaObject) && !(answer is AndroidJavaObject))
            {
                answer = new AndroidJavaObject(answer.GetType().FullName) { _javaObject = answer };
            }
            return answer == null ? default(ReturnType) : (ReturnType)answer;
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            return default(FieldType);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Answer<FieldType>(fieldName, new object[0]);
        }

        public IntPtr GetRawObject()
        {
            return _javaObject == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(_javaObject));
        }

        public IntPtr GetRawClass()
        {
            return IntPtr.Zero;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }
    }

    public class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            return IntPtr.Zero;
        }
    }

    public class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
        {
            return IntPtr.Zero;
        }

        public static jvalue[] CreateJNIArgArray(object[] args)
        {
            return new jvalue[args == null ? 0 : args.Length];
        }

        public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array)
        {
            return array == IntPtr.Zero ? default(ArrayType) : (ArrayType)GCHandle.FromIntPtr(array).Target;
        }
    }
}
