// Stands in for UnityEngine.EventSystems.EventSystem: the scene's UI input hub, the current one being the last enabled.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        public static EventSystem current
        {
            get { return _systems.Count > 0 ? _systems[_systems.Count - 1] : null; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _systems.Remove(this);
            _systems.Add(this);
        }

        protected override void OnDisable()
        {
            _systems.Remove(this);
            base.OnDisable();
        }
    }
}
