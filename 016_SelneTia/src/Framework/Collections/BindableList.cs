/*
 * Wraps a MutableList<T> and raises its changes again as OnChange, always passing the list's
 * Immutable view rather than the argument it received. BindTo makes this list share the source's
 * MutableList instance and forward the source's change events.
 */
using System.Collections.Generic;

namespace SelneTia.Framework.Collections
{
    public class BindableList<T>
    {
        protected MutableList<T> _value;

        public BindableList()
        {
            _value = new MutableList<T>();
            // This subscription is what turns edits of the wrapped list into this list's OnChange.
            _value.OnChange += SendOnChange;
        }

        public BindableList(IList<T> value)
        {
            _value = new MutableList<T>(value);
            _value.OnChange += SendOnChange;
        }

        public event System.Action<IList<T>> OnChange;

        public IList<T> Value {
            get { return _value.Immutable; }
        }

        protected void SendOnChange(IList<T> newValue)
        {
            if (OnChange != null) {
                OnChange (_value.Immutable);
            }
        }

        public override string ToString ()
        {
            int boundCount = OnChange == null ? 0 : OnChange.GetInvocationList ().Length;
            return "Type: " + typeof(T) + " Bound by: " + boundCount + " Value: " + Value;
        }

        /// <summary>
        /// Adds the listener and calls it at once with the current value.
        /// </summary>
        public void AddListenerAndCallIt(System.Action<IList<T>> listener)
        {
            OnChange += listener;
            // There is no null check here, and the listener is called even when the list is empty.
            listener(Value);
        }

        public void FlushListeners ()
        {
            OnChange = null;
        }

        public void BindTo (BindableList<T> source)
        {
            // From here on, Value reads the source's list. The subscription made in the
            // constructor still points at the previous list.
            _value = source._value;
            source.OnChange += SendOnChange;

            //send data 
            SendOnChange(source.Value);
        }

        public void UnbindFrom(BindableList<T> v)
        {
            v.OnChange -= SendOnChange;
        }
    }
}
