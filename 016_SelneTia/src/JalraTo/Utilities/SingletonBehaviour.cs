/*
 * Gives a MonoBehaviour subclass one app-wide instance. When no instance has registered itself, it
 * is created on first access as a persistent GameObject named "(singleton) " plus the type's full
 * name.
 */
namespace SelneTia.JalraTo.Utilities
{
    using UnityEngine;

    public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    const string singletonName = "(singleton) ";
                    var typeName = typeof(T).ToString();
                    var gameObjectName = singletonName + typeName;

                    var go = new GameObject(gameObjectName);
                    _instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        public virtual void Awake()
        {
            // The first instance to wake registers itself. Later ones are neither registered nor
            // destroyed.
            if (_instance == null)
            {
                _instance = this as T;
            }
        }
    }
}
