/*
 * Counts as valid only when the base check passes and DeviceInfo.IsIphoneX is true.
 */
using SelneTia.JalraTo.Utilities;
using UnityEngine;

namespace SelneTia.JalraTo.Render
{
    public class IphoneXRectTransformInset : RectTransformInset
    {
        public override bool IsValid()
        {
            if(!base.IsValid())
            {
                return false;
            }

            bool result = DeviceInfo.IsIphoneX;
            return result;
        }
    }
}
