/*
 * Refresh fetches the Graphic when none is assigned, and passes its material to
 * ChangeShaderInMaterial only when the Graphic's main texture is ETC1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Render
{
    [RequireComponent (typeof (Graphic))]
    public class GraphicETC1ShaderSwapper : ETC1ShaderSwapper
    {
        [SerializeField]
        private Graphic _gfx;

        public override void Refresh()
        {
            if (this._gfx == null)
            {
                this._gfx = this.GetComponent<Graphic>();
            }

            if (this._gfx != null && IsUsingETC1(this._gfx))
            {
                ChangeShaderInMaterial(this._gfx.material);
            }
        }
    }
}
