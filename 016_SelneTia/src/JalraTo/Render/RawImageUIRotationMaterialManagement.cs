/*
 * Sets the rotation center of a RawImage's material to (0.5, 0.5), the middle of UV space. In play
 * mode the component then destroys itself so the center is set once; in the editor it stays and
 * runs again on each Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Render
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RawImage))]
    public class RawImageUIRotationMaterialManagement : AbstractUIRotationMaterialManagement<RawImage>
    {
        public override void SetCenter()
        {
            // Check for destroyed obj
            if (this.gameObject == null)
            {
                return;
            }

            this.SetMaterialCenter(Vector2.one * 0.5f);
            if (Application.isPlaying)
            {
                Destroy(this);
            }
        }

        #region Protected Methods
        protected override Material Material
        {
            get
            {
                return this.UIComponent.material;
            }
        }
        #endregion
    }
}
