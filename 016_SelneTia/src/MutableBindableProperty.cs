/// <summary>
/// Adds a public setter and Set, both going through UpdateValue, so assigning an equal non-null
/// value notifies nobody.
/// </summary>
public class MutableBindableProperty<T> : BindableProperty<T>
{
	public MutableBindableProperty()
	{
	}

	public MutableBindableProperty(T value)
	{
		UpdateValue(value);
	}

	new public T Value
    {
        get { return _value; }
        set { Set(value); }
    }

    public void Set(T newValue)
    {
        UpdateValue(newValue);
    }
}
