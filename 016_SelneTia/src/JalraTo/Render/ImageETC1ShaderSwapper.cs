/*
 * Refresh acts only on an Image assigned in the inspector: when its override sprite's texture is
 * ETC1, it gives the Image a new copy of its material and passes that copy on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Render
{
    [ExecuteInEditMode, RequireComponent (typeof (Image))]
    public class ImageETC1ShaderSwapper : ETC1ShaderSwapper
    {
        [SerializeField]
        private Image _image;

        public override void Refresh()
        {
            if (this._image != null && IsUsingETC1(this._image))
            {
                Material mat = new Material(this._image.material);
                this._image.material = mat;
                ChangeShaderInMaterial(mat);
            }
        }
    }
}
