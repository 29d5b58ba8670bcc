/*
 * Serializable holder that exposes, read-only, one material assigned in the inspector for
 * coming-soon tiles.
 */
namespace SelneTia.JalraTo.Data.Tile
{
    using UnityEngine;
    using System;
    
    [Serializable]
    public class GameTileCustomMaterials
    {
        #region Public

        [SerializeField]
        private Material _comingSoonMaterial;

        public Material ComingSoonMaterial { get { return _comingSoonMaterial; } }

        #endregion
    }
}
