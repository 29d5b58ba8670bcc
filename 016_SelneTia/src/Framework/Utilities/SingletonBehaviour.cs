/*
 * Gives each subclass a single shared instance: the first Instance access with none registered
 * creates a game object that persists across scene loads and holds the component, and Awake
 * registers a scene-placed instance if none exists yet.
 */
using UnityEngine;

namespace SelneTia.Framework.Utilities
{
    public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
    {
        static T _instance;
        public static T Instance
        {
            get
            {
                // Unity's overloaded equality makes a destroyed instance compare equal to null, so
                // a new one is created after destruction.
                if (_instance == null)
                {
                    string name = "(singleton) " + typeof(T).ToString();
                    var go = new GameObject(name);
                    _instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        public virtual void Awake()
        {
            if (_instance == null)
                _instance = (T)this;
        }
    }
}
