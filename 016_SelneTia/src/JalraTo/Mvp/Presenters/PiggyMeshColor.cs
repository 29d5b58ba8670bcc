/*
 * Serializable pair of shader data, one for the pig mesh and one for its hat.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    [Serializable]
    public struct PiggyMeshColor
    {
        public PiggyShaderData PigShaderInfo;
        public PiggyShaderData HatShaderInfo;
    }
}
