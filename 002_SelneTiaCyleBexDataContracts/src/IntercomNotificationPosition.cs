/*
 * Corner positions for notifications, with Unknown as the zero default.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum IntercomNotificationPosition
    {
        Unknown,
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft
    }
}
