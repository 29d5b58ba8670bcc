// Stands in for a persistent call of a UI event in a prefab or scene file (a button's On Click entry: target object and method), which Unity binds when it loads the object.
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace StandIn.Player
{
    /// <summary>
    /// On the button's object: when the object wakes (a copy of the prefab made by Instantiate
    /// holds its own target), the button's click calls the target's method.
    /// </summary>
    public class PersistentCall : MonoBehaviour
    {
        public Component Target;
        public string Method;

        private void Awake()
        {
            MethodInfo method = Target.GetType().GetMethod(Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[0], null);
            GetComponent<Button>().onClick.AddListener((UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), Target, method));
        }
    }
}
