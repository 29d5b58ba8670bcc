// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                MonoBehaviour script = this as MonoBehaviour;
                if (script != null)
                {
                    Core.Engine.Refresh(script);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get
            {
                MonoBehaviour script = this as MonoBehaviour;
                if (script != null)
                {
                    return script._isEnabled;
                }
                return _enabled && _gameObject != null && _gameObject.activeInHierarchy;
            }
        }
    }
}
