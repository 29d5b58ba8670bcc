/*
 * Lists the kinds of game asset failure; Unknown, valued zero, is the default.
 */
namespace SelneTia.Framework.Mvp.Models.Gdk.Errors
{
    public enum GameAssetError
    {
        Unknown,
        DeviceStorageFull,
        CorruptedZip
    }
}
