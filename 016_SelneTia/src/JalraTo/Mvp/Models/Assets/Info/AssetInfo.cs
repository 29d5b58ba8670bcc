using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Info
{
    /// <summary>
    /// Information representing a specific instance of an Asset 
    /// </summary>
    public class AssetInfo
    {
        #region Enums - Asset Type
        /// <summary>
        /// What kind of asset are we requesting?
        /// </summary>
        public enum AssetType
        {
            /// <summary>
            /// an assetbundle
            /// </summary>
            Bundle,

            /// <summary>
            /// an asset in the Resources folder
            /// </summary>
            Resources
        };
        #endregion

        #region Public Variables

        /// <summary>
        /// What kind of asset is this? Resources? Bundle?
        /// </summary>
        public AssetType Type;

        /// <summary>
        /// The key used to reference this object within the asset system
        /// </summary>
        public string Key;
        #endregion

        /// <summary>
        ///  Variation. More information about this is in AssetVariationEnum
        /// </summary>
        public static string MaterialVariationLabel { get { return MobileMaterialVariationLabel; } }
        /// <summary>
        /// Indexes MaterialVariation by enum value, so the array order must match
        /// MaterialVariationEnum.
        /// </summary>
        public static string DesktopMaterialVariationLabel { get { return MaterialVariation[(int)MaterialVariationEnum.Desktop]; } }
        public static string MobileMaterialVariationLabel { get { return MaterialVariation[(int)MaterialVariationEnum.Mobile]; } }

        /// <summary>
        /// Asset Variation
        /// </summary>
        public static string HalfResolutionVariationLabel { get { return AssetVariation[(int)AssetVariationEnum.HD]; } }
        public static string FullResolutionVariationLabel { get { return AssetVariation[(int)AssetVariationEnum.XD]; } }

        /// <summary>
        /// Positions are fixed by AssetVariationEnum; reordering entries changes which label each
        /// property returns.
        /// </summary>
        public static string[] AssetVariation = new string[]
        {
            "hd",   //at high resolution, 1440px height*2=SD
            "xd"    //at full resolution, 1440*3=HD
        };

        /// <summary>
        /// Index 0 is mobile and index 1 is desktop, matching MaterialVariationEnum.
        /// </summary>
        public static string[] MaterialVariation = { "mob", "desk" };

        // The enums are in the same order of their labels. DO NOT CHANGE THE ORDER.
        private enum AssetVariationEnum
        {
            HD = 0, // half resolution
            XD = 1 // full resolution
        }

        private enum MaterialVariationEnum
        {
            Mobile=0,
            Desktop=1
        }

        #region Constructors

        public AssetInfo()
        {}

        public AssetInfo(string key)
        {
            // Type keeps its default value, Bundle, unless a subclass sets it.
            Key = key;
        }
        #endregion
    }
}
