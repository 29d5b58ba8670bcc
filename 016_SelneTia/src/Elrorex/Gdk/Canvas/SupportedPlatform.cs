namespace Elrorex.Gdk.Canvas
{
    /// <summary>
    /// The cabinet or device family a game canvas is laid out for.
    /// </summary>
    public enum SupportedPlatform
    {
        JalraTo
    }
}
