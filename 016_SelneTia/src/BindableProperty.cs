/*
 * Holds one value of T and notifies subscribed Action<T> listeners when UpdateValue stores a value
 * that differs from the current one. Listeners join through the OnChange event or
 * AddListenerAndCallIt. BindTo chains one property to another by subscribing this property's
 * UpdateValue to the source. Adding a listener twice, or removing one that is not bound, logs a
 * warning naming its target type and method signature, and the add or remove still runs.
 */
using System;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;

public class BindableProperty<T>
{
    protected T _value;

    public BindableProperty()
    {
    }

    public BindableProperty(T value)
    {
        UpdateValue(value);
    }

    private Action<T> _onChange;

    public event Action<T> OnChange
    {
        add { AddListener(value); }
        remove { RemoveListener(value); }
    }

    public T Value
    {
        get { return _value; }
    }

    private void AddListener(Action<T> listener)
    {
        if (_onChange != null && _onChange.GetInvocationList().Contains(listener))
        {
            Log.Warn(string.Format("BindableProperty<{0}>", typeof(T).Name), string.Format("Unmatched listener. Listener was already bound when attempted added. Target: {0}, Method: {1}", listener.Target.GetType().Name.Split('.').Last(), GetMethodInfoSig(listener)));
        }

        // A duplicate is still appended, so that listener then runs once for each time it was
        // added.
        _onChange += listener;
    }

    private void RemoveListener(Action<T> listener)
    {
        if (_onChange == null || !_onChange.GetInvocationList().Contains(listener))
        {
            Log.Warn(string.Format("BindableProperty<{0}>", typeof(T).Name), string.Format("Unmatched listener. Listener was not bound when attempted removed. Target: {0}, Method: {1}", listener.Target.GetType().Name.Split('.').Last(), GetMethodInfoSig(listener)));
        }

        _onChange -= listener;
    }

    private static string GetMethodInfoSig(Action<T> action)
    {
        // Builds text such as "Void OnHealth(Int32)", keeping only the last dot-separated part of
        // each type and method name.
        var args = "(" + string.Join(", ", action.Method.GetParameters().Select(x => x.ParameterType.ToString().Split('.').Last()).ToArray()) + ")";
        return string.Format("{0} {1}{2}", action.Method.ReturnType.Name.Split('.').Last(), action.Method.Name.Split('.').Last(), args);
    }

    protected void UpdateValue(T newValue)
    {
        // A null current value never matches, so setting null over null still notifies. Value
        // types are compared with Equals, so an int going from 5 to 5 is skipped.
        if (_value != null && _value.Equals(newValue))
        {
            return;
        }

        _value = newValue;
        SendOnChange();
    }

    protected void SendOnChange()
    {
        if (_onChange != null)
        {
            _onChange(_value);
        }
    }

    public override string ToString()
    {
        int boundCount = _onChange == null ? 0 : _onChange.GetInvocationList().Length;
        return "Type: " + typeof(T) + " Bound by: " + boundCount + " Value: " + Value;
    }

    public void FlushListeners()
    {
        _onChange = null;
    }

    public void BindTo(BindableProperty<T> source)
    {
        // Because _value is assigned first, the UpdateValue call below finds an equal value and
        // returns without notifying, unless the value is null.
        _value = source.Value;
        source.AddListener(UpdateValue);
        UpdateValue(source.Value);
    }

    public void UnbindFrom(BindableProperty<T> v)
    {
        v.RemoveListener(UpdateValue);
    }

    public void AddListenerAndCallIt(Action<T> listener)
    {
        if (listener != null)
        {
            AddListener(listener);

            // The immediate call is skipped while Value is null, but the listener stays
            // subscribed.
            if (Value != null)
            {
                listener(Value);
            }
        }
    }
}
