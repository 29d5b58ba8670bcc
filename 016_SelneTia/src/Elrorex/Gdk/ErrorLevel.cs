namespace Elrorex.Gdk
{
    /// <summary>
    /// Severity of a GdkError, from none to fatal.
    /// </summary>
    public enum ErrorLevel
    {
        None,
        Information,
        Warning,
        Error,
        Fatal
    }
}
