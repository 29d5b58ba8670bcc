// Stand-in for UnityEngine.GameObject (Unity engine): an object of the scene holding a Transform and components, active or not.
using System;
using System.Collections.Generic;
using UnityEngine.Core;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // The object a component being constructed belongs to (see Component's constructor).
        [ThreadStatic]
        internal static GameObject _constructingFor;

        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        // Set on the root of a prefab held as an asset: never active in the hierarchy, so never woken.
        internal bool _isAsset;
        // The scene of a root object (children take their root's).
        internal SceneData _scene;
        private string _tag = "Untagged";
        private int _layer;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            base.name = name;
            _transform = (Transform)CreateComponent(typeof(Transform));
            _components.Add(_transform);
            Engine.Register(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is accepted here, unlike Unity, which throws when the tag is not defined
            // in the project.
            set { _tag = value; }
        }

        public int layer
        {
            get { return _layer; }
            // Any int is stored in this stub, unlike Unity, which rejects a layer outside 0 to 31
            // with an error.
            set { _layer = value; }
        }

        public Scene scene
        {
            get { return new Scene(Root._scene); }
        }

        internal GameObject Root
        {
            get { return _transform.root._gameObject; }
        }

        public bool isStatic { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed)
                {
                    return false;
                }
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf || t._gameObject._isAsset)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            Engine.RefreshTree(this);
        }

        public bool CompareTag(string tag)
        {
            return _tag == tag;
        }

        #region Components

        internal Component CreateComponent(Type type)
        {
            GameObject previous = _constructingFor;
            _constructingFor = this;
            try
            {
                Component component = (Component)Activator.CreateInstance(type, true);
                component._gameObject = this;
                return component;
            }
            finally
            {
                _constructingFor = previous;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private readonly List<Type> _requiring = new List<Type>();

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return _transform;
            }
            // Two scripts that require each other are both added once.
            _requiring.Add(componentType);
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && !required.IsInterface && GetComponent(required) == null && !_requiring.Contains(required))
                    {
                        AddComponent(required);
                    }
                }
            }
            _requiring.Remove(componentType);
            Component component = CreateComponent(componentType);
            if (component is Transform)
            {
                // A RectTransform takes the place of the plain Transform.
                Transform old = _transform;
                _transform = (Transform)component;
                _transform.TakePlaceOf(old);
                _components[0] = _transform;
                old._destroyed = true;
                return component;
            }
            _components.Add(component);
            MonoBehaviour script = component as MonoBehaviour;
            if (script != null)
            {
                Engine.Register(script);
                Engine.Refresh(script);
            }
            return component;
        }

        internal static bool Matches(Type type, Component component)
        {
            return IsAlive(component) && type.IsInstanceOfType(component);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in _components)
            {
                if (Matches(type, component))
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component component in _components)
            {
                if (Matches(typeof(T), component))
                {
                    result.Add((T)(object)component);
                }
            }
            return result.ToArray();
        }

        // Calls the method of that name on every script of the object, as Unity's SendMessage
        // (and a native plugin's UnitySendMessage) does; an exception is logged.
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
            {
                Messages.Call(script, methodName, value);
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            Collect(this, includeInactive, result, true);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            Collect(this, includeInactive, result, false);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            Collect(this, includeInactive, result, false);
        }

        // Depth first, this object first; only active objects unless includeInactive.
        private static bool Collect<T>(GameObject gameObject, bool includeInactive, List<T> result, bool firstOnly)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
            {
                return false;
            }
            foreach (Component component in gameObject._components)
            {
                if (Matches(typeof(T), component))
                {
                    result.Add((T)(object)component);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in gameObject._transform._children.ToArray())
            {
                if (Collect(child._gameObject, includeInactive, result, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!t._gameObject.activeInHierarchy)
                {
                    continue;
                }
                Component found = t._gameObject.GetComponent(typeof(T));
                if (found != null)
                {
                    return (T)(object)found;
                }
            }
            return default(T);
        }

        #endregion

        #region Find

        // An active object by name, or by path ("a/b") from a root.
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject candidate in Engine.LiveObjects())
            {
                if (candidate.name != path[path.Length - 1] || !candidate.activeInHierarchy)
                {
                    continue;
                }
                Transform t = candidate._transform;
                int i = path.Length - 1;
                while (i > 0 && t._parent != null && t._parent.name == path[i - 1])
                {
                    t = t._parent;
                    i--;
                }
                if (i == 0 && (path.Length == 1 || !name.StartsWith("/") || t._parent == null))
                {
                    return candidate;
                }
            }
            return null;
        }

        /// <summary>
        /// An unknown tag simply finds nothing here and in FindGameObjectsWithTag, unlike Unity,
        /// where both throw a UnityException when the tag is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject candidate in Engine.LiveObjects())
            {
                if (candidate._tag == tag && candidate.activeInHierarchy)
                {
                    return candidate;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject candidate in Engine.LiveObjects())
            {
                if (candidate._tag == tag && candidate.activeInHierarchy)
                {
                    result.Add(candidate);
                }
            }
            return result.ToArray();
        }

        #endregion
    }
}
