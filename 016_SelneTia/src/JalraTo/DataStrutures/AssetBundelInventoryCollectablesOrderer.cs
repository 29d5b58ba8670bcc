/*
 * Gives each collectable asset bundle a download priority base worked out from its
 * underscore-separated name. Reorder reads the current bundle list from the supplied delegate and
 * passes each collectable one to SortCollectableElement. That method starts at 5000 and adds fixed
 * offsets, so embedded, shared, boxes, views and season bundles fall into separate ranges, and
 * each album and set gets its own block. The helpers read fixed positions of the split name.
 */
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.DataStrutures
{
    using Debug = UnityEngine.Debug;
    //ASSET_RELEASE_PRIORITIZING
    public class AssetBundelInventoryCollectablesOrderer
    {
        private char[] CollectableNameSeparator = new char[] { '_' };

        /// <summary>
        /// TypeIndex and SeasonIndex both point at the second name part, which is compared against
        /// season, shared, boxes and views.
        /// </summary>
        private const int TypeIndex = 1;
        private const int SeasonIndex = 1;
        private const int SeasonNumberIndex = 2;
        private const int AlbumIndex = 3;
        private const int AlbumNumberIndex = 4;
        private const int SetIndex = 5;
        private const int SetNumberIndex = 6;
        /// <example>[data,item,background_texture,background_atlas] => 7</example>
        private const int SetBundleTypeIndex = 7;

        private const string BoxesKey = "boxes";
        private const string SharedKey = "shared";
        private const string ViewKey = "views";
        private const string SeasonKey = "season";
        private const string AlbumKey = "album";
        private const string SetKey = "set";
        private const string DataKey = "data";
        private const string TextureKey = "texture";
        private const string AtlasKey = "atlas";
        private const string ItemKey = "item";
        private const string BackgroundKey = "background";

        /// <summary>
        /// Each set gets a block of ten. GetSetBundleRelativeIndex returns at most 5, so one set's
        /// bundles stay inside its block.
        /// </summary>
        private const int MaxSetBundle = 10;
        private const int SharedOffset = 0;
        private const int BoxesOffset = 8;
        private const int ViewOffset = 2000;
        private const int AlbumOffset = 24;
        private const int CollectableOffset = 5000;

        private IModelLocator _locator;
        private ICollectablesModel _collectablesModel;
        private readonly Func<IEnumerable<AssetBundleDownloadInfo>> _items;

        public AssetBundelInventoryCollectablesOrderer(Func<IEnumerable<AssetBundleDownloadInfo>> items)
        {
            _items = items;
        }

        protected IModelLocator Locator
        {
            get
            {
                // Looked up in the scene on first access and then cached; while the lookup finds
                // nothing the field stays null, and the scene is searched again on the next
                // access.
                return _locator ?? (_locator = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>());
            }
        }

        protected ICollectablesModel CollectablesModel
        {
            get
            {
                return _collectablesModel ?? (_collectablesModel = Locator.Get<ICollectablesModel>());
            }
        }

        public void Reorder()
        {
            // The delegate is invoked on every call, so Reorder always works on the current list
            // rather than one captured at construction.
            foreach (var item in _items())
            {
                if (item.IsCollectableAssetBundle)
                {
                    SortCollectableElement(item);
                }
            }
        }

        private int GetNumber(string stringNumber)
        {
            var number = 0;

            try
            {
                // TryParse sets number to 0 when the text is not a valid int, so empty,
                // non-numeric or overflowing parts all count as 0.
                int.TryParse(stringNumber, out number);
            }
            catch (Exception ex)
            {
                Debug.LogError("error " + ex);
            }

            return number;
        }

        private int GetSeasonNumber(string[] splittedName)
        {
            return GetNumber(splittedName[SeasonNumberIndex]);
        }

        private int GetAlbumNumber(string[] splittedName)
        {
            return GetNumber(splittedName[AlbumNumberIndex]);
        }

        private int GetSetNumber(string[] splittedName)
        {
            return GetNumber(splittedName[SetNumberIndex]);
        }

        //[x _texture,_atlas,_data]
        private int GetBundleRelativeIndex(string lastSplit)
        {
            // Only the exact lowercase last part matters: x_atlas gives 1, x_texture gives 2, and
            // data or anything else gives 0.
            switch (lastSplit)
            {
                case AtlasKey:
                    return 1;
                case TextureKey:
                    return 2;
                default:
                    return 0;
            }
        }

        //[x _item_texture,_item_atlas,background_texture,background_atlas,data]
        private int GetSetBundleRelativeIndex(string[] splits)
        {
            var lastSplitIndex = splits.Length - 1;

            // Names with fewer than eight parts have no bundle type part and fall back to 0, the
            // same as data.
            if (lastSplitIndex < SetBundleTypeIndex)
            {
                return 0;
            }

            switch (splits[SetBundleTypeIndex])
            {
                case DataKey:
                    return 0;
                case ItemKey:
                    // Item bundles get 1 to 3 and background bundles 3 to 5. For example,
                    // ..._set_3_background_atlas gives 3+1=4, and a plain background bundle shares
                    // 3 with an item texture.
                    return 1 + GetBundleRelativeIndex(splits[lastSplitIndex]);
                case BackgroundKey:
                    return 3 + GetBundleRelativeIndex(splits[lastSplitIndex]);
                default:
                    return 0;
            }
        }

        private void SortCollectableElement(AssetBundleDownloadInfo item)
        {
            var collectableOffsetLeft = CollectableOffset;

            var splits = item.Name.Split(CollectableNameSeparator);

            var lastSplitIndex = splits.Length - 1;

            // Embedded bundles only get the atlas/texture step, so they sit at 5000 to 5002
            // whatever the rest of their name says.
            if (item.IsEmbedded)//EMBEDDED ASSETS
            {
                collectableOffsetLeft += GetBundleRelativeIndex(splits[lastSplitIndex]);
            }
            else
            {
                if (lastSplitIndex >= TypeIndex && splits[SeasonIndex] == SeasonKey)
                {
                    if (lastSplitIndex >= SetIndex && splits[SetIndex] == SetKey)
                    {
                        var albumNumber = GetAlbumNumber(splits);
                        var seasonAlbumSetNumber = GetSetNumber(splits);
                        // For x_season_1_album_2_set_3_item_texture: 10*(3+10*2)=230, item texture
                        // 1+2=3, plus 5000 and AlbumOffset 24 gives 5257, so sets follow album by
                        // album. The season number adds nothing.
                        var setOffset = MaxSetBundle * (seasonAlbumSetNumber + MaxSetBundle * albumNumber);

                        collectableOffsetLeft += GetSetBundleRelativeIndex(splits);

                        Debug.Log(item.Name + " setOffset " + setOffset + "  baseIndex " + collectableOffsetLeft);

                        collectableOffsetLeft += setOffset;
                    }
                    else
                    {
                        collectableOffsetLeft += GetBundleRelativeIndex(splits[lastSplitIndex]);
                    }
                    // Added to every season bundle, set or not, so season-level bundles start at
                    // 5024 and set bundles at 5024 plus their block.
                    collectableOffsetLeft += AlbumOffset;
                }
                else if (lastSplitIndex >= SeasonIndex)//[SHARED_ASSETS, BOXES_ASSETS], VIEW_ASSETS
                {
                    collectableOffsetLeft += GetBundleRelativeIndex(splits[lastSplitIndex]);

                    //[SHARED_ASSETS]
                    if (splits[SeasonIndex] == SharedKey)
                    {
                        collectableOffsetLeft += SharedOffset;
                    }
                    //BOXES_ASSETS
                    else if (splits[SeasonIndex] == BoxesKey)
                    {
                        collectableOffsetLeft += BoxesOffset;
                    }
                    //VIEW_ASSETS
                    else if (splits[SeasonIndex] == ViewKey)
                    {
                        collectableOffsetLeft += ViewOffset;
                    }
                }
            }

            // A name with no underscore matches neither branch and keeps the base 5000.
            item.DownloadPriorityBase = collectableOffsetLeft;
        }

    }
}
