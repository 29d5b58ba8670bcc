// Stands in for Unity's scene and prefab loading: objects, scripts bound by their class name and serialized fields set by their name, as a scene file holds them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StandIn.Player
{
    /// <summary>
    /// A scene file names its scripts and their serialized fields; Unity binds them when it loads
    /// the scene. A script whose class is gone is reported and skipped, as Unity reports a missing
    /// script, and the rest of the scene still loads.
    /// </summary>
    public static class SceneFile
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static Assembly _scripts;

        // The program's own scripts (build/SelneTia.csproj).
        private static Assembly Scripts
        {
            get { return _scripts ?? (_scripts = Assembly.Load("SelneTia")); }
        }

        public static Type ScriptType(string fullName)
        {
            return Scripts.GetType(fullName) ?? typeof(GameObject).Assembly.GetType(fullName);
        }

        /// <summary>
        /// A root object of the scene being built.
        /// </summary>
        public static GameObject Root(string name)
        {
            return new GameObject(name);
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// A UI object (its transform a RectTransform) under a parent.
        /// </summary>
        public static RectTransform RectChild(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<RectTransform>();
        }

        /// <summary>
        /// A button under a parent whose click calls a method of a script, as its On Click entry;
        /// its Image is its target graphic, as on a button made in the editor.
        /// </summary>
        public static Button AddButton(GameObject parent, string name, Component target, string method)
        {
            RectTransform child = RectChild(parent, name);
            Button button = child.gameObject.AddComponent<Button>();
            button.targetGraphic = child.gameObject.AddComponent<Image>();
            if (target != null)
            {
                PersistentCall call = child.gameObject.AddComponent<PersistentCall>();
                call.Target = target;
                call.Method = method;
            }
            return button;
        }

        /// <summary>
        /// A prefab held as an asset, found by Resources.Load at that path.
        /// </summary>
        public static GameObject Prefab(string resourcePath)
        {
            GameObject prefab = UnityEngine.Core.Engine.CreateAsset(System.IO.Path.GetFileName(resourcePath));
            UnityEngine.Core.Engine.AddResource(resourcePath, prefab);
            return prefab;
        }

        /// <summary>
        /// An asset of that class (a ScriptableObject, woken as loaded, or another engine asset
        /// such as an AudioMixer) with its default fields, found by Resources.Load at that path;
        /// skipped with a warning when the class is missing.
        /// </summary>
        public static void Asset(string resourcePath, string fullName)
        {
            Type type = ScriptType(fullName);
            if (type == null || !typeof(Object).IsAssignableFrom(type))
            {
                UnityEngine.Debug.LogWarning(string.Format("The asset {0} ({1}) has lost its script!", resourcePath, fullName));
                return;
            }
            Object asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            asset.name = System.IO.Path.GetFileName(resourcePath);
            UnityEngine.Core.Engine.AddResource(resourcePath, asset);
        }

        /// <summary>
        /// The script of that class added to the object; null (and a warning) when the class is missing.
        /// </summary>
        public static Component Script(GameObject gameObject, string fullName)
        {
            Type type = ScriptType(fullName);
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                UnityEngine.Debug.LogWarning(string.Format("The referenced script ({0}) on this Behaviour ({1}) is missing!", fullName, gameObject.name));
                return null;
            }
            return gameObject.AddComponent(type);
        }

        /// <summary>
        /// Sets a serialized field of a script, public or private, declared by its class or a base class.
        /// </summary>
        public static void Field(Component script, string name, object value)
        {
            if (script == null)
            {
                return;
            }
            for (Type type = script.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, FieldFlags);
                if (field != null)
                {
                    field.SetValue(script, Convert(value, field.FieldType));
                    return;
                }
            }
            UnityEngine.Debug.LogWarning(string.Format("The serialized field {0} of {1} is gone; its value is dropped.", name, script.GetType().FullName));
        }

        // Enum fields are written by their name in the scene file.
        private static object Convert(object value, Type fieldType)
        {
            string text = value as string;
            if (text != null && fieldType.IsEnum)
            {
                return Enum.Parse(fieldType, text);
            }
            return value;
        }

        /// <summary>
        /// Scripts found by the class name only, for a test to read what the program holds.
        /// </summary>
        public static Component Find(string fullName)
        {
            Type type = ScriptType(fullName);
            return type == null ? null : Object.FindObjectOfType(type) as Component;
        }
    }
}
