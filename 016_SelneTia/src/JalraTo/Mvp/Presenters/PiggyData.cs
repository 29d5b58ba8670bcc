/*
 * Asset holding one PiggyMeshColor entry per piggy level. Each call picks the entry for a level
 * and applies its pig and hat shader settings to the given materials.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    [CreateAssetMenu(fileName = "PiggyData", menuName = "JalraTo/PiggyBank/PiggyData", order = 1)]
    public class PiggyData : ScriptableObject
    {
        [SerializeField]
        private PiggyMeshColor[] _piggytColors;

        private int GetIndex(int level)
        {
             // Levels outside the array clamp to its ends. With 5 entries, level 7 uses index 4
             // and level -1 uses index 0.
             return Mathf.Clamp(level, 0, _piggytColors.Length - 1);
        }
        public void SetPigLevel(int level, Material pigMaterial, Material hatMaterial )
        {
            var meshColors = _piggytColors[GetIndex(level)];
            meshColors.PigShaderInfo.SetMaterial(pigMaterial);
            meshColors.HatShaderInfo.SetMaterial(hatMaterial);
        }

        /// <summary>
        /// Changes only the colour lerp multiplier, so it should follow SetPigLevel, which resets
        /// that multiplier to 0.
        /// </summary>
        public void SetOffset(int level, Material pigMaterial, Material hatMaterial, float lerpoffset = 0)
        {
            var meshColors = _piggytColors[GetIndex(level)];
            meshColors.PigShaderInfo.SetOffset(pigMaterial, lerpoffset);
            meshColors.HatShaderInfo.SetOffset(hatMaterial, lerpoffset);
        }
    }
}
