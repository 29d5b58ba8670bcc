/*
 * Asset-loading errors. Clone is overridden to build an AssetError, so copies made by WithCallBack
 * keep this type. The static instances set only a description key and take the defaults for the
 * other fields.
 */
namespace SelneTia.Framework.Mvp.Models.Errors
{
    public class AssetError : Error
    {
        public AssetError(string description, string title = "ERROR_GENERIC_TITLE", bool isDismissable = true,
            string group = null, int priority = PriorityDefault)
            : base(description, title, isDismissable, group, priority)
        {
        }

        public override Error Clone()
        {
            return new AssetError(Description, Title, IsDismissable, Group, Priority);
        }

        public static readonly AssetError DeviceStorageFull = new AssetError("ERROR_ASSET_DEVICE_STORAGE_FULL");
        public static readonly AssetError CorruptedZip = new AssetError("ERROR_ASSET_CORRUPTED_ZIP");
        public static readonly AssetError GenericAssetError = new AssetError("ERROR_ASSET_GENERIC");
    }
}
