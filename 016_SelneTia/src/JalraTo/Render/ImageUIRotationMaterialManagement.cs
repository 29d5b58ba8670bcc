/*
 * Sets the rotation center of an Image's material. In play mode the center is the average of the
 * sprite's UV coordinates, and in the editor it is (0.5, 0.5).
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Render
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Image))]
    public class ImageUIRotationMaterialManagement : AbstractUIRotationMaterialManagement<Image>
    {
        public override void SetCenter()
        {
            if (this.gameObject == null || this.UIComponent == null || this.UIComponent.sprite == null)
            {
                return;
            }

            if (Application.isPlaying)
            {
                var sprite = this.UIComponent.sprite;
                Vector2 center = Vector2.zero;

                // Averaging every UV vertex finds the sprite's middle within its texture: corners
                // (0.5,0.5), (0.75,0.5), (0.5,0.75) and (0.75,0.75) give (0.625, 0.625).
                foreach(var uv in sprite.uv)
                {
                    center += uv;
                }

                center /= sprite.uv.Length;
                this.SetMaterialCenter(center);
                // In play mode the work is done once, so the component removes itself after
                // setting the center.
                Destroy(this);
            }
            else
            {
                this.SetMaterialCenter(Vector2.one * 0.5f);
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
