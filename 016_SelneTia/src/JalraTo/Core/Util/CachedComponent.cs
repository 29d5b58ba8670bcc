using UnityEngine;
using SelneTia.JalraTo.Views;

namespace SelneTia.JalraTo.Core.Util
{
    /// <summary>
    /// Holds a component found by ID through ComponentsReference, and caps how many lookups are
    /// tried until Reset or SetValue clears the count.
    /// </summary>
    public class CachedComponent<T> where T : Component
    {
        private T _value;
        private int _currentValueReferenceRetry = 0;

        public void Reset()
        {
            _value = null;
            _currentValueReferenceRetry = 0;
        }

        public void SetValue(T value)
        {
            Reset();
            _value = value;
        }

        /// <summary>
        /// Once a value is cached it is returned without a search. Otherwise each
        /// ComponentsReference under obj, active ones only, is tried until one returns non-null.
        /// Each probe counts as one retry, so once retryNumber probes have been made, later calls
        /// return null without asking.
        /// </summary>
        public T GetValue(GameObject obj, int ID, int retryNumber = int.MaxValue)
        {
            if (obj != null && _value == null)
            {
                ComponentsReference[] componentsReference = obj.GetComponentsInChildren<ComponentsReference>();
                if (componentsReference != null && componentsReference.Length > 0)
                {
                    foreach (ComponentsReference component in componentsReference)
                    {
                        _value = GetValue(component, ID, retryNumber);
                        if (_value != null)
                            break;
                    }
                }
            }
            return _value;
        }

        public T GetValue(ComponentsReference componentsReference, int ID, int retryNumber = int.MaxValue)
        {
            // The counter rises only when a lookup is actually made.
            if (_value == null && componentsReference != null && _currentValueReferenceRetry < retryNumber)
            {
                _value = componentsReference.Get<T>(ID);
                _currentValueReferenceRetry++;
            }
            return _value;
        }
    }
}
