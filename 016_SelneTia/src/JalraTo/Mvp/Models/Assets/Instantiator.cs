/*
 * Static wrappers around Unity's Object.Instantiate. Each generic overload clones the original
 * with the parent, position and rotation arguments Unity takes, passes the clone to
 * FixGameObjectIfInEditor and returns it. The non-generic overloads forward to the generic ones
 * with T as Object, so every route ends in the same post-clone call. Callers that want that step
 * must use these methods rather than calling Object.Instantiate directly.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public class Instantiator
    {   
        /// <summary>
        /// If worldPositionStays is true, the clone keeps its world position, rotation and scale
        /// when it is parented. If it is false, the original's local values are applied relative to
        /// parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays)
            where T : Object
        {
            var obj = Object.Instantiate(original, parent, worldPositionStays);
            FixGameObjectIfInEditor(obj);
            return obj;
        }
        
        public static T Instantiate<T>(T original, Transform parent)
            where T : Object
        {
            var obj = Object.Instantiate(original, parent);
            FixGameObjectIfInEditor(obj);
            return obj;
        }
        
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent)
            where T : Object
        {
            var obj = Object.Instantiate(original, position, rotation, parent);
            FixGameObjectIfInEditor(obj);
            return obj;
        }
        
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation)
            where T : Object
        {
            var obj = Object.Instantiate(original, position, rotation);
            FixGameObjectIfInEditor(obj);
            return obj;
        }

        public static T Instantiate<T>(T original)
            where T : Object
        {
            var obj = Object.Instantiate(original);
            FixGameObjectIfInEditor(obj);
            return obj;
        }
        
        /// <summary>
        /// Naming Instantiate&lt;Object&gt; explicitly keeps these overloads from calling
        /// themselves. With the same argument types, overload resolution would prefer this
        /// non-generic method.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) 
            => Instantiate<Object>(original, parent, instantiateInWorldSpace);

        public static Object Instantiate(Object original, Transform parent) 
            => Instantiate<Object>(original, parent);

        public static Object Instantiate(Object original) 
            => Instantiate<Object>(original);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) 
            => Instantiate<Object>(original, position, rotation, parent);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) 
            => Instantiate<Object>(original, position, rotation);

        private static void FixGameObjectIfInEditor(UnityEngine.Object obj)
        {
        }
    }
}
