/*
 * Reasons a game asset can fail to load; Unknown is the zero default.
 */
namespace SelneTia.Framework.Mvp.Models.Game.Data
{
    public enum GameAssetError
    {
        Unknown = 0,
        DeviceStorageFull = 1,
        CorruptedZip = 2,
    }
}
