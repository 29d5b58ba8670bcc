/*
 * Binds the generic bit mask to the scheduler flag enum; every constructor passes its arguments
 * unchanged to the GenericBitMask base, which holds and tests the bits.
 */
using SelneTia.JalraTo.Core;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class AssetBundleSchedulerFlags : GenericBitMask<AssetBundleScheduleFlags>
    {
        public AssetBundleSchedulerFlags() : base()
        {
        }

        public AssetBundleSchedulerFlags(AssetBundleScheduleFlags bit) : base(bit)
        {
        }

        public AssetBundleSchedulerFlags(params AssetBundleScheduleFlags[] bit) : base(bit)
        {
        }

        public AssetBundleSchedulerFlags(bool initialValues) : base(initialValues)
        {
        }

    }
}
