/*
 * Adds schedule flags to a scheduler, set or cleared one at a time or in batches, and a debug dump
 * of their state on one line or on several.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public interface IAssetBundleSchedulerManager : IAssetScheduler
    {
        void SetFlag(AssetBundleScheduleFlags setFlag);

        void SetFlag(params AssetBundleScheduleFlags[] setFlag);

        void ClearFlag(AssetBundleScheduleFlags clearFlag);

        void ClearFlag(params AssetBundleScheduleFlags[] clearFlag);

        string DebugGetFlagsState(bool singleLine = true);
    }
}
