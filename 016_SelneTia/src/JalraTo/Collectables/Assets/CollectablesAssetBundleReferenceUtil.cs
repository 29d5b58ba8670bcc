/*
 * Builds lists of asset bundle names for collectables albums and sets from season, album and set
 * asset ids, plus an optional texture variant. An album request yields three names: a
 * configuration bundle, a texture-atlas bundle tagged with the variant, and a texture bundle. A
 * set request picks a label from the bundle type. Data sets yield one name, while sprite sets
 * yield an atlas name followed by its base name. Callers receive plain string arrays, and no
 * bundles are loaded here.
 */
using System;
using JetBrains.Annotations;
using SelneTia.JalraTo.Core.Extensions.CSharp;

namespace SelneTia.JalraTo.Collectables.Assets
{
    using System.Collections.Generic;

    public static class CollectablesAssetBundleReferenceUtil
    {
        /// <summary>
        /// The member picks the label postfix and, through GetBundleNameForSetBundleType, whether
        /// one or two names are returned.
        /// </summary>
        public enum SetAssetBundleType
        {
            Data,
            BackgroundSprites,
            ItemSprites
        }

        private static class SetAssetLabels
        {
            public const string DataLabelPostfix = "data";
            public const string BackgroundSpritesLabelPostFix = "background_texture";
            public const string ItemSpritesLabelPostFix = "item_texture";
            public const string AtlasPostFix = "atlas";
        }

        private static readonly IDictionary<string, bool> SubPathsLabelPostFixesWithVariant = new Dictionary<string, bool>
        {
            {SetAssetLabels.DataLabelPostfix, false},
            {SetAssetLabels.BackgroundSpritesLabelPostFix, false},
            {SetAssetLabels.ItemSpritesLabelPostFix, false}
        };

        /// <summary>
        /// Maps each enum member to its label constant. Any other value, such as an integer cast to
        /// the enum, throws ArgumentOutOfRangeException.
        /// </summary>
        private static string GetAssetBundleAssetLabel(SetAssetBundleType setAssetBundleType)
        {
            switch (setAssetBundleType)
            {
                case SetAssetBundleType.Data:
                    return SetAssetLabels.DataLabelPostfix;
                case SetAssetBundleType.BackgroundSprites:
                    return SetAssetLabels.BackgroundSpritesLabelPostFix;
                case SetAssetBundleType.ItemSprites:
                    return SetAssetLabels.ItemSpritesLabelPostFix;
                default:
                    throw new ArgumentOutOfRangeException("setAssetBundleType", setAssetBundleType, null);
            }

        }

        private const string _collectablesAlbumBundleName = "collectables_season_{0}_album_{1}";
        private const string _collectablesAlbumBundleNameTexture = "collectables_season_{0}_album_{1}_texture";
        private const string _collectablesAlbumBundleNameTextureAtlas = "collectables_season_{0}_album_{1}_texture_atlas.{2}";

        private const string _setBundleNameBase = "collectables_season_{0}_album_{1}_set_{2}_{3}";
        private const string _setBundleNameFormatWithNoVariant = "{0}_{1}";
        private const string _setBundleNameFormatWithVariant = "{0}_{1}.{2}";

        public static string GetBundleConfigurationForAlbumBundle(int seasonAssetId, int albumAssetId)
        {
            return string.Format(_collectablesAlbumBundleName, seasonAssetId, albumAssetId);
        }

        /// <summary>
        /// For season 3, album 2 and variant "hd" this returns collectables_season_3_album_2,
        /// collectables_season_3_album_2_texture_atlas.hd and
        /// collectables_season_3_album_2_texture, in that order. The variant is formatted in as
        /// given, with no empty check.
        /// </summary>
        public static string[] GetBundleNameForAlbumBundle(int seasonAssetId, int albumAssetId, [NotNull] string textureVariant)
        {
            return new[]
            {
                GetBundleConfigurationForAlbumBundle(seasonAssetId, albumAssetId),
                string.Format(_collectablesAlbumBundleNameTextureAtlas, seasonAssetId, albumAssetId, textureVariant),
                string.Format(_collectablesAlbumBundleNameTexture, seasonAssetId, albumAssetId)
            };
        }

        /// <summary>
        /// Data yields a single name such as collectables_season_3_album_2_set_5_data. The sprite
        /// types yield an atlas name plus the base name.
        /// </summary>
        public static string[] GetBundleNameForSetBundleType(int seasonAssetId, int albumAssetId, int setAssetId, SetAssetBundleType assetBundleType, string textureVariant)
        {
            switch (assetBundleType)
            {
                case SetAssetBundleType.Data:
                    return GetSetBundleNameWithPostFix(seasonAssetId, albumAssetId, setAssetId, GetAssetBundleAssetLabel(assetBundleType));

                case SetAssetBundleType.BackgroundSprites:
                case SetAssetBundleType.ItemSprites:
                    return GetSetBundleWithAtlasNameWithPostFix(seasonAssetId, albumAssetId, setAssetId, GetAssetBundleAssetLabel(assetBundleType), textureVariant);
            }

            // Reached only for values outside the three members, where GetAssetBundleAssetLabel
            // throws before any name is built.
            return GetSetBundleWithAtlasNameWithPostFix(seasonAssetId, albumAssetId, setAssetId, GetAssetBundleAssetLabel(assetBundleType), textureVariant);
        }

        private static string[] GetSetBundleNameWithPostFix(int seasonAssetId, int albumAssetId, int setAssetId, string assetLabelPostFix)
        {
            return new[]
            {
                string.Format(_setBundleNameBase, seasonAssetId, albumAssetId, setAssetId, assetLabelPostFix)
            };
        }

        /// <summary>
        /// With BackgroundSprites and variant "hd", the base name is
        /// collectables_season_3_album_2_set_5_background_texture and the atlas name appends
        /// _atlas.hd to it. When textureVariant.IsNullOrEmptyOrWhiteSpace() holds, the atlas name
        /// ends in _atlas with no variant suffix.
        /// </summary>
        private static string[] GetSetBundleWithAtlasNameWithPostFix(int seasonAssetId, int albumAssetId, int setAssetId, string assetLabelPostFix, string textureVariant)
        {
            var baseName = string.Format(_setBundleNameBase, seasonAssetId, albumAssetId, setAssetId, assetLabelPostFix);

            var atlasBundleName = textureVariant.IsNullOrEmptyOrWhiteSpace()
                ? string.Format(_setBundleNameFormatWithNoVariant, baseName, SetAssetLabels.AtlasPostFix)
                : string.Format(_setBundleNameFormatWithVariant, baseName, SetAssetLabels.AtlasPostFix, textureVariant);

            // Append atlas bundle with base name, to make sure that we depend on both bundles in the reverse order.
            return new[] { atlasBundleName, baseName };
        }
    }
}
