// Stands in for the IronSource ads SDK: an error reported by an ad event.
public class IronSourceError
{
    private readonly int _code;
    private readonly string _description;

    public IronSourceError(int code, string description)
    {
        _code = code;
        _description = description;
    }

    public int getCode()
    {
        return _code;
    }

    public string getDescription()
    {
        return _description;
    }

    public override string ToString()
    {
        return _code + " : " + _description;
    }
}
