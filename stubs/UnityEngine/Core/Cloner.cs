// Part of the UnityEngine stand-in (Unity engine): Object.Instantiate. A GameObject is copied with its children and components;
// the fields Unity serializes are copied, and references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Core
{
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Nested [Serializable] objects are copied at most eight levels deep, and a deeper one is
        /// shared by reference with the original. Unity's serializer goes ten levels deep instead.
        /// </summary>
        private const int MaxDepth = 8;

        private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Component component = original as Component;
            GameObject source = component != null ? component._gameObject : original as GameObject;
            if (source == null)
            {
                return CloneAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = null;
            Engine.Build(delegate
            {
                clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map, 0);
                    }
                }
                Transform transform = clone._transform;
                if (parent != null)
                {
                    transform.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    transform.position = position.Value;
                    transform.rotation = rotation.Value;
                }
                else if (parent == null || worldSpace)
                {
                    transform.position = source._transform.position;
                    transform.rotation = source._transform.rotation;
                }
            });
            return component != null ? map[component] : clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone._activeSelf = source._activeSelf;
            map[source] = clone;
            if (source._transform is RectTransform)
            {
                clone.AddComponent(typeof(RectTransform));
            }
            Transform transform = clone._transform;
            transform.localPosition = source._transform.localPosition;
            transform.localRotation = source._transform.localRotation;
            transform.localScale = source._transform.localScale;
            map[source._transform] = transform;
            foreach (Component component in source._components)
            {
                if (component is Transform || !Object.IsAlive(component))
                {
                    continue;
                }
                Component copy = clone.CreateComponent(component.GetType());
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null)
                {
                    ((Behaviour)copy)._enabled = behaviour._enabled;
                }
                clone._components.Add(copy);
                map[component] = copy;
                MonoBehaviour script = copy as MonoBehaviour;
                if (script != null)
                {
                    Engine.Register(script);
                    Engine.Refresh(script);
                }
            }
            foreach (Transform child in source._transform._children.ToArray())
            {
                GameObject childClone = CloneTree(child._gameObject, map);
                childClone._transform._parent = transform;
                transform._children.Add(childClone._transform);
            }
            return clone;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
            }
            else
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                foreach (FieldInfo field in AllFields(original.GetType()))
                {
                    if (!field.IsInitOnly && field.DeclaringType != typeof(Object))
                    {
                        field.SetValue(copy, field.GetValue(original));
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            ScriptableObject scriptable = copy as ScriptableObject;
            if (scriptable != null)
            {
                ScriptableObject.Wake(scriptable);
            }
            return copy;
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Flags))
                {
                    yield return field;
                }
            }
        }

        // The engine's own bookkeeping is not copied: those levels are skipped.
        private static bool IsEngineLevel(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
                || type == typeof(MonoBehaviour) || type == typeof(Transform) || type == typeof(ScriptableObject);
        }

        // What Unity serializes: public fields and [SerializeField] ones; the stand-ins' own fields
        // (UI and rendering components) are their serialized state, so all of them.
        private static bool IsCopied(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false)
                || typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            if (field.DeclaringType.Assembly == typeof(Cloner).Assembly)
            {
                return true;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object) && !IsEngineLevel(t); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Flags))
                {
                    if (IsCopied(field))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null reference stays null in the copy. Unity's serializer gives a null field of a
            // [Serializable] class type a new instance instead.
            if (value == null)
            {
                return null;
            }
            Object engineObject = value as Object;
            if (engineObject != null)
            {
                Object mapped;
                return map.TryGetValue(engineObject, out mapped) ? mapped : value;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth));
                }
                return copy;
            }
            if (depth < MaxDepth && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = _memberwiseClone.Invoke(value, null);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(Flags))
                    {
                        if (field.IsInitOnly || field.IsLiteral)
                        {
                            continue;
                        }
                        if (IsCopied(field))
                        {
                            field.SetValue(copy, CopyValue(field.GetValue(value), map, depth + 1));
                        }
                        else
                        {
                            field.SetValue(copy, field.FieldType.IsValueType ? RuntimeHelpers.GetUninitializedObject(field.FieldType) : null);
                        }
                    }
                }
                return copy;
            }
            // Any other reference, such as an instance of a class without [Serializable], is
            // shared with the original rather than copied. Unity does not serialize such a field,
            // so its clone gets no copy of the object.
            return value;
        }
    }
}
