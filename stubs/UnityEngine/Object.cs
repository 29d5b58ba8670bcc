// Stand-in for UnityEngine.Object (Unity engine): the base of engine objects, with Instantiate, Destroy, Find and the null comparison of destroyed objects.
using System;
using System.Collections.Generic;
using UnityEngine.Core;

namespace UnityEngine
{
    public class Object
    {
        private static int _lastInstanceId;

        private readonly int _instanceId;
        private string _name;

        // Set when the engine has destroyed the object: from then on it compares equal to null.
        internal bool _destroyed;

        public Object()
        {
            _instanceId = System.Threading.Interlocked.Increment(ref _lastInstanceId);
        }

        public virtual string name
        {
            // The name stays readable after the object is destroyed in this stub, whereas Unity
            // throws when a destroyed object's name is read.
            get { return _name; }
            set { _name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return _instanceId;
        }

        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o._destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            if (ReferenceEquals(y, null))
            {
                return !IsAlive(x);
            }
            if (ReferenceEquals(x, null))
            {
                return !IsAlive(y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return IsAlive(exists);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", _name, GetType().FullName);
        }

        #region Instantiate

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Instantiate(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, position, rotation);
        }

        #endregion

        #region Destroy

        // The object goes at the end of the frame (or t seconds later).
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsAlive(obj))
            {
                Engine.QueueDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsAlive(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        // allowDestroyingAssets only matters to the editor's asset database; objects go the same way.
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            DestroyImmediate(obj);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.KeepOnLoad(target);
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object found in Engine.FindObjects(type))
            {
                return found;
            }
            return null;
        }

        #endregion
    }
}
