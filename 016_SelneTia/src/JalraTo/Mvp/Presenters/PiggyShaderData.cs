/*
 * Shader settings for one piggy mesh, serializable so they can be edited in the inspector, and
 * written into a Material by shader property name. SetMaterial writes every setting and resets the
 * colour lerp multiplier to 0. SetOffset, called afterwards, changes only that multiplier;
 * ColorFlashing is the colour written to _ColorLerp.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    [System.Serializable]
    public class PiggyShaderData
    {
        /// <summary>
        /// These strings must match the property names declared by the shader used on the target
        /// materials.
        /// </summary>
        private const string ColorMultKey     = "_ColorMult";
        private const string SpecularColorKey = "_SpecularColor";
        private const string SpecularMultiplierKey = "_SpecularMultiplier";
        private const string RimColorColorKey      = "_RimColor";
        private const string RimPowerKey           = "_RimPower";
        private const string ColorLerpKey                = "_ColorLerp";
        private const string ColorLerpMultiplicatorKey   = "_ColorLerpMultiplicator";
        private const string ReflectionMultiplierpKey    = "_ReflectionMultiplier";
        private const string CubeMapKey = "_CubeMap";

        public Cubemap CubeMap;
        public Color   MainColor           = new Color(1, 1, 1, 1);
        public Color   SpecColor           = new Color(1, 1, 1, 1);
        public float   SpecularMultiplier  = 0.3f;
        public Color   RimColor            = Color.gray;
        public float   RimPower            = 3.7f;
        public float   ReflectionMultiplier       = 0.04f;
        public Color   ColorFlashing              = new Color(1, 1, 1, 1);


        public void SetMaterial(Material mat)
        {
            mat.SetColor(ColorMultKey, MainColor);
            mat.SetColor(SpecularColorKey, SpecColor);
            mat.SetFloat(SpecularMultiplierKey, SpecularMultiplier);
            mat.SetColor(RimColorColorKey, RimColor);
            mat.SetFloat(RimPowerKey, RimPower);
            mat.SetColor(ColorLerpKey, ColorFlashing);
            // Reset on every call, so an offset applied earlier does not carry over after a level
            // change.
            mat.SetFloat(ColorLerpMultiplicatorKey, 0.0f);
            mat.SetFloat(ReflectionMultiplierpKey, ReflectionMultiplier);
            mat.SetTexture(CubeMapKey, CubeMap);
        }

        public void SetOffset(Material mat, float offset)
        {
            // Example: SetOffset(mat, 0.5f) sets _ColorLerpMultiplicator to 0.5 and leaves every
            // other property as SetMaterial left it.
            mat.SetFloat(ColorLerpMultiplicatorKey, offset);

        }
    }
}
