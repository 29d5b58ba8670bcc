/*
 * Builds collectable item views asynchronously and caches in this instance the rarity
 * configuration database, each set's view configuration and the per-rarity frame and star assets.
 * The single-item Create first runs a promise chain that loads whichever configurations are
 * missing. It then starts three parallel loads in a ProcessGroup: the shared item prefab, the
 * item's sprite and its rarity assets. Once the group succeeds, it instantiates the prefab under
 * the parent and initializes its ItemView. The batch Create fans out to the single-item Create and
 * returns the views in input order. Any failure along the way is reported through the returned
 * promise.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AssetData;
    using SelneTia.CyleBex.Collectables.Model;
    using SelneTia.CyleBex.Core;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.Domains.Collectables;
    using Data.Assets;
    using Data.Collectables.Items;
    using Data.Collectables.Sets;
    using Framework.Promises.Impl;
    using Items;
    using Models.Assets;
    using Models.Assets.Bundle;
    using Models.Collectables;
    using SelneTia.JalraTo.Collectables.Assets;
    using SelneTia.JalraTo.Core.Extensions.CSharp;
    using UnityEngine;

    public class ItemFactory : IItemFactory
    {
        private const string ItemViewPrefabPath = "collectables_shared/View_Collectables_Item";

        private readonly ICashmanCollectablesModel _collectablesModel;
        private readonly IAssetModel _assetModel;
        private readonly ItemRarityConfigurationsDatabaseLoadableAsset _itemRarityConfigurationsDatabaseLoadableAsset = new ItemRarityConfigurationsDatabaseLoadableAsset();
        /// <summary>
        /// Set view configurations keyed by the set's AssetId; LoadSetViewConfiguration fills it
        /// and LoadItemSprite reads it to find the item's sprite path.
        /// </summary>
        private readonly IDictionary<int, ISetViewConfiguration> _setConfigurations = new Dictionary<int, ISetViewConfiguration>();
        /// <summary>
        /// Frame and star assets keyed by item rarity; an entry is written only when its asset
        /// collection finishes loading, so requests for the same rarity made before then each start
        /// their own load.
        /// </summary>
        private readonly IDictionary<int, IItemRarityAssetCollection> _rarityAssets = new Dictionary<int, IItemRarityAssetCollection>();

        private MixedLoadableAssetCollection _commonItemAssetsLoader;
        private ItemRarityConfigurationDatabase _itemRarityConfigurations;
        /// <summary>
        /// Shared prefab for every item view; each LoadItemViewPrefab call overwrites it, and
        /// ComposeItemView reads it after the load group succeeds.
        /// </summary>
        private GameObject _itemViewPrefab;
        private readonly SetViewConfigurationLoader _setViewConfigurationLoader;

        public ItemFactory(IAssetModel assetModel, ICashmanCollectablesModel collectablesModel)
        {
            _assetModel = assetModel;
            _collectablesModel = collectablesModel;
            _setViewConfigurationLoader = new SetViewConfigurationLoader(_assetModel, _collectablesModel);
            // Both flags default to true and are passed to every asset load; they are read at the
            // time of each load, not fixed at construction.
            UseCache = true;
            Async = true;
        }

        public bool UseCache { get; set; }
        public bool Async { get; set; }

        public IPromise<IEnumerable<ItemView>> Create(IEnumerable<IItem> items, Transform parent, bool isSetView, IEnumerable<ItemState> overrideStates = null, IEnumerable<bool> areNewlyCollected = null)
        {
            var outcome = new Promise<IEnumerable<ItemView>>();
            // Arrays are used as they are; other sequences are materialized once so the length is
            // known for the result array.
            var itemsAsArray = items is IItem[] ? (IItem[]) items : items.ToArray();
            var itemViewPrefabs = new ItemView[itemsAsArray.Length];
            var loadAllPrefabsProcess = new ProcessGroup();
            loadAllPrefabsProcess.OutCome
                .Then(() => outcome.Dispatch(itemViewPrefabs))
                .Fail(outcome.ReportFail);
            // The optional sequences are walked in step with the items, so the nth override state
            // and the nth newly-collected flag go to the nth item. When a sequence is null, the
            // defaults are no override and not newly collected.
            var areNewlyCollectedEnumerator = areNewlyCollected?.GetEnumerator();
            var overrideStatesEnumerator = overrideStates?.GetEnumerator();
            var arrayIndex = 0;
            foreach (var item in itemsAsArray)
            {
                var itemViewLoading = loadAllPrefabsProcess.Add();
                var isNewlyCollected = false;
                if (areNewlyCollectedEnumerator != null)
                {
                    areNewlyCollectedEnumerator.MoveNext();
                    isNewlyCollected = areNewlyCollectedEnumerator.Current;
                }
                ItemState? overrideState = null;
                if (overrideStatesEnumerator != null)
                {
                    overrideStatesEnumerator.MoveNext();
                    overrideState = overrideStatesEnumerator.Current;
                }
                // The position is copied into a local so each callback writes its own slot;
                // results land in input order whatever order the loads finish in.
                var index = arrayIndex;
                Create(item, parent, isSetView, overrideState, isNewlyCollected)
                    .Then(itemView =>
                    {
                        itemViewPrefabs[index] = itemView;
                        itemViewLoading.OutCome.Dispatch();
                    })
                    .Fail(itemViewLoading.OutCome.ReportFail);
                arrayIndex++;
            }
            // Init is called only after one sub-process per item has been added to the group.
            loadAllPrefabsProcess.Init();
            return outcome; 
        }
        
        public IPromise<ItemView> Create(IItem item, Transform parent, bool isSetView, ItemState? overrideState = null, bool isNewlyCollected = false)
        {
            var outcome = new Promise<ItemView>();
            Sprite sprite = null;
            // An item with no parent set fails at once, before any loading starts.
            if (!_collectablesModel.TryGetParentSet(item, out var set))
            {
                outcome.ReportFail(new Exception($"Cannot find set for item: {item.Id}"));
                return outcome;
            }
            var configurationChain = LoadConfigurationChain(set);
            var loadItemAssetsViewProcess = new ProcessGroup();
            // Asset loads start only after the chain succeeds, because LoadRarityAssets needs the
            // rarity database and LoadItemSprite needs the set configuration that the chain
            // stores.
            configurationChain
                .Then(() => LoadRequiredAssets(item, loadItemAssetsViewProcess, loadedSprite => sprite = loadedSprite))
                .Fail(outcome.ReportFail);
            // These handlers are attached before Do below starts the chain.
            loadItemAssetsViewProcess.OutCome
                .Then(() =>
                {
                    // The sprite arrives through the setter closure; LoadRarityAssets, a member of
                    // the same group, has already stored the rarity entry.
                    var itemView = ComposeItemView(item, parent, sprite, _rarityAssets[item.Rarity], isSetView, overrideState, isNewlyCollected);
                    outcome.Dispatch(itemView);
                })
                .Fail(outcome.ReportFail);
            configurationChain.Do();
            return outcome;
        }

        private void LoadRequiredAssets(IItem item, ProcessGroup loadItemAssetsViewProcess, Action<Sprite> spriteSetter)
        {
            // The three loads run side by side as sub-processes of the group; Init follows once
            // all three have been added.
            LoadItemViewPrefab(loadItemAssetsViewProcess);
            LoadItemSprite(loadItemAssetsViewProcess, item, spriteSetter);
            LoadRarityAssets(loadItemAssetsViewProcess, item);
            loadItemAssetsViewProcess.Init();
        }

        private ItemView ComposeItemView(IItem item, Transform parent, Sprite sprite, IItemRarityAssetCollection rarityAssets, bool isSetView, ItemState? overrideState = null, bool isNewlyCollected = false)
        {
            // Each call makes a new instance of the shared prefab under the given parent and takes
            // the ItemView component from it.
            var itemViewPrefab = Instantiator.Instantiate(_itemViewPrefab, parent);
            var itemView = itemViewPrefab.GetComponent<ItemView>();
            itemView.InitializeView(item, sprite, rarityAssets, isSetView, overrideState, isNewlyCollected);
            return itemView;
        }

        private void LoadRarityAssets(ProcessGroup loadItemAssetsViewProcess, IItem item)
        {
            var loadRarityAssetsProcess = loadItemAssetsViewProcess.Add();
            // Fails instead of loading when the rarity database is missing; Create's configuration
            // chain loads it before this runs.
            if(_itemRarityConfigurations == null)
            {
                loadRarityAssetsProcess.OutCome.ReportFail(new Exception("_itemRarityConfigurations isn't loaded!"));
                return;
            }
            // A cached, non-null entry for this rarity skips the load.
            if (_rarityAssets.ContainsKey(item.Rarity) && _rarityAssets[item.Rarity] != null)
            {
                loadRarityAssetsProcess.OutCome.Dispatch();
                return;
            }
            var rarityConfig = _itemRarityConfigurations.GetConfig(item.Rarity);
            var loadableAssetCollection = new MixedLoadableAssetCollection(_assetModel, rarityConfig, Async, UseCache);
            loadableAssetCollection.LoadAssetCollection()
                .Then(() =>
                {
                    var lockedFrameSprite = loadableAssetCollection.GetAsset<Sprite>(rarityConfig.LockedFrameSpriteAssetPath);
                    var unlockedFrameSprite = loadableAssetCollection.GetAsset<Sprite>(rarityConfig.UnlockedFrameSpriteAssetPath);
                    var starsPrefab = loadableAssetCollection.GetAsset<GameObject>(rarityConfig.StarsPrefab);
                    GameObject unlockIndicatorPrefab = null;
                    _rarityAssets[item.Rarity] = new ItemRarityAssetCollection(lockedFrameSprite, unlockedFrameSprite, starsPrefab, unlockIndicatorPrefab);
                    loadRarityAssetsProcess.OutCome.Dispatch();
                })
                .Fail(loadRarityAssetsProcess.OutCome.ReportFail);
        }

        private void LoadItemSprite(ProcessGroup loadItemAssetsViewProcess, IItem item, Action<Sprite> spriteSetter)
        {
            var loadSpriteProcess = loadItemAssetsViewProcess.Add();
            // The parent set is looked up again here because only the item is passed in.
            if (!_collectablesModel.TryGetParentSet(item, out var set))
            {
                loadSpriteProcess.OutCome.ReportFail(new Exception($"Couldn't find parent set for item id: {item.Id}"));
                return;
            }
            // Set configurations are keyed by AssetId, matching how LoadSetViewConfiguration
            // stores them.
            if (!_setConfigurations.TryGetValue(set.AssetId, out var setConfig))
            {
                loadSpriteProcess.OutCome.ReportFail(new Exception($"Couldn't find setConfig for set id: {set.Id}"));
                return;
            }
            // The index returned by GetItemIndex is passed straight to ItemAssetPath, so the
            // item's place in its set selects its sprite path.
            var itemIndex = set.GetItemIndex(item);
            var textureUrl = setConfig.ItemAssetPath(itemIndex);
            _assetModel.LoadAsset<Sprite>(textureUrl, Async, UseCache).Then(
                sprite =>
                {
                    spriteSetter.Call(sprite);
                    loadSpriteProcess.OutCome.Dispatch();
                }).Fail(loadSpriteProcess.OutCome.ReportFail);
        }

        private void LoadItemViewPrefab(ProcessGroup loadItemAssetsViewProcess)
        {
            var prefabLoadProcess = loadItemAssetsViewProcess.Add();
            // The prefab is requested for every item; whether a repeat request is served from
            // cache depends on the asset model and UseCache.
            _assetModel.LoadAsset<GameObject>(ItemViewPrefabPath, Async, UseCache).Then(
                    itemViewPrefab =>
                    {
                        _itemViewPrefab = itemViewPrefab;
                        prefabLoadProcess.OutCome.Dispatch();
                    })
                .Fail(prefabLoadProcess.OutCome.ReportFail);
        }
        
        private PromiseChain LoadConfigurationChain(ISet set)
        {
            var promiseChain = new PromiseChain();
            // Only configurations not yet cached are chained. A second item from an already loaded
            // set, for example, gets an empty chain.
            if (_itemRarityConfigurations == null)
            {
                promiseChain.Chain(LoadItemRarityConfigurations);
            }
            if (!_setConfigurations.ContainsKey(set.AssetId))
            {
                promiseChain.Chain(() => LoadSetViewConfiguration(set));
            }

            return promiseChain;
        }

        private IPromise LoadItemRarityConfigurations()
        {
            var outcome = new Promise();
            _itemRarityConfigurationsDatabaseLoadableAsset.LoadAsset(_assetModel, Async, UseCache)
                .Then(itemRarityConfigurations =>
                {
                    // Stored for later Create calls, which then skip this load in
                    // LoadConfigurationChain.
                    _itemRarityConfigurations = itemRarityConfigurations;
                    outcome.Dispatch();
                }).Fail(outcome.ReportFail);
            return outcome;
        }

        private IPromise LoadSetViewConfiguration(ISet set)
        {
            var outcome = new Promise();
            _setViewConfigurationLoader.LoadConfiguration(set, true, true).Then(setViewConfig =>
            {
                // Stored under the set's AssetId, the key that LoadConfigurationChain and
                // LoadItemSprite look up.
                _setConfigurations[set.AssetId] = setViewConfig;
                outcome.Dispatch();
            }).Fail(outcome.ReportFail);
            return outcome;
        }
        
    }
}
