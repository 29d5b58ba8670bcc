/*
 * Intercom settings: app id, key, notification position, and X and Y padding as ints.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IIntercomIoConfiguration
    {
        string AppId { get; }
        string ApiKey { get; }
        IntercomNotificationPosition Position { get; }
        int PaddingX { get; }
        int PaddingY { get; }
    }
}
