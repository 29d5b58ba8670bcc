using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Game.Impl
{
    /// <summary>
    /// The portrait canvas: the other half of the partial GameConfigurationModel.
    /// </summary>
    public partial class GameConfigurationModel
    {
        /// <summary>
        /// Uses the shorter screen side as width, so the values do not depend on device
        /// orientation. A portrait game keeps the full width and gives up only the top offset,
        /// scaled like the landscape one.
        /// </summary>
        public virtual Rect CreatePortraitCanvas( float canvasScaleFactor, float gameXOffset, float gameYOffset )
        {
            var width = Mathf.Min(Screen.width, Screen.height);
            var height = Mathf.Max(Screen.width, Screen.height);
            var y = canvasScaleFactor * gameYOffset;

            return new Rect(0, y, width, height - y);
        }
    }
}
