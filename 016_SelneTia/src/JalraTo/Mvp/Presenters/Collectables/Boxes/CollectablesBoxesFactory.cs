/*
 * Loads box artwork and prefabs for an album's box tiers through the asset model, returning
 * promises. Per-tier lookups go through GetUIData, which finds the tier by id in the album and
 * then reads that tier's entry, keyed by asset id, from a loaded BoxesUIConfigurationData asset.
 * The sprite, prefab and trade-marker methods chain on that lookup. Each public method takes
 * optional async and cache overrides that fall back to the values fixed at construction, and
 * failures at each step are forwarded to the returned promise.
 */
using System.Linq;
using SelneTia.JalraTo.Collectables.Assets;
using SelneTia.JalraTo.Data.Assets;
using SelneTia.JalraTo.Data.Collectables.Boxes;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Views.Collectables.Boxes;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Boxes
{
    public class CollectablesBoxesFactory
    {
        /// <summary>
        /// Asset path of the element prefab instantiated for each trade marker.
        /// </summary>
        private const string TradeViewBoxElementPrefabPath = "collectables_views/Item_TradeScreen";

        /// <summary>
        /// One loadable-asset instance serves every configuration load this factory makes, each
        /// with that call's own async and cache flags.
        /// </summary>
        private readonly BoxesUIConfigurationDataLoadableAsset _boxesUiConfigurationDataAsset;
        private readonly ICashmanCollectablesModel _collectablesModel;
        private readonly IAssetModel _assetModel;
        private readonly bool _useCache;
        private readonly bool _async;

        /// <summary>
        /// Async and caching default to true. InventoryBoxItemPresenter passes async as false.
        /// </summary>
        public CollectablesBoxesFactory(ICashmanCollectablesModel collectablesModel,
                                        IAssetModel assetModel,
                                        bool async = true,
                                        bool useCache = true)
        {
            _boxesUiConfigurationDataAsset = new BoxesUIConfigurationDataLoadableAsset();
            _collectablesModel = collectablesModel;
            _assetModel = assetModel;
            _async = async;
            _useCache = useCache;
        }

        /// <summary>
        /// Resolves the tier's UI data and picks the sprite for the requested type. An unknown tier
        /// id or a live-ops tier makes the promise fail.
        /// </summary>
        public IPromise<Sprite> GetBoxSprite(IAlbum album,
                                             int tierId,
                                             BoxSpriteType spriteType,
                                             bool? overrideAsync = null,
                                             bool? overrideUseCache = null)
        {
            var outcome = new Promise<Sprite>();

            GetUIData(album,
                         tierId,
                      overrideAsync ?? _async,
                      overrideUseCache ?? _useCache)
               .Then(data => outcome.Dispatch(data.GetSpriteType(spriteType)))
               .Fail(outcome.ReportFail);

            return outcome;
        }

        /// <summary>
        /// A null override uses the constructor value. For example, with async fixed at true,
        /// passing false changes only this call.
        /// </summary>
        public IPromise<BoxesUIConfigurationData> GetBoxesUIConfigurationData(bool? overrideAsync = null,
                                                                              bool? overrideUseCache = null)
        {
            return _boxesUiConfigurationDataAsset.LoadAsset(_assetModel,
                                                            overrideAsync ?? _async,
                                                            overrideUseCache ?? _useCache);
        }

        private IPromise<BoxUIData> GetUIData(IAlbum album, int tierId, bool @async, bool useCache)
        {
            var outcome = new Promise<BoxUIData>();

            // Takes the first tier with a matching id. When none matches, the promise fails at
            // once with the id in the message, and no asset load is started.
            var targetBoxTier = album.BoxTiers.FirstOrDefault(boxTier => boxTier.Id == tierId);
            if (targetBoxTier == null)
            {
                outcome.ReportFail(new System.Exception($"Unrecognised boxTier id: {tierId}"));
                return outcome;
            }

            // A live-ops tier has no UI data from this configuration, so the promise fails for it.
            if (!targetBoxTier.IsLiveOps)
            {
                GetBoxesUIConfigurationData(@async, useCache)
                  .Then(data =>
                        {
                            // The entry is looked up by the tier's AssetId, not by its Id.
                            BoxUIData boxUiData = data[targetBoxTier.AssetId];
                            outcome.Dispatch(boxUiData);
                        })
                  .Fail(outcome.ReportFail);
            }
            else
            {
                outcome.ReportFail(new System.Exception($"No UI data for live-ops boxTier id: {tierId}"));
            }

            return outcome;
        }

        /// <summary>
        /// Runs in two steps: UI data, then the prefab at data.PrefabPath. The flags resolved by
        /// GetBoxUIData_Internal come back through its out parameters, so both loads use the same
        /// values.
        /// </summary>
        public IPromise<GameObject> GetBoxPrefab(IAlbum album,
                                                 int tierId,
                                                 bool? overrideAsync = null,
                                                 bool? overrideUseCache = null)
        {
            var outcome = new Promise<GameObject>();

            GetBoxUIData_Internal(album, tierId, overrideAsync, overrideUseCache, out var async, out var useCache)
               .Then(data =>
                     {
                         _assetModel.LoadAsset<GameObject>(data.PrefabPath, async, useCache)
                                    .Then(outcome.Dispatch)
                                    .Fail(outcome.ReportFail);
                     })
               .Fail(outcome.ReportFail);

            return outcome;
        }

        /// <summary>
        /// Runs three stages in order: load the trade sprite, load the element prefab, then
        /// instantiate it under parent and initialise its TradeBoxMarkerView with the sprite and
        /// price. Each stage starts from the previous stage's Then, and each stage's failure goes
        /// to outcome.
        /// </summary>
        public IPromise<GameObject> CreateBoxTradeMarker(IAlbum album,
                                                         int tierId,
                                                         Transform parent,
                                                         bool isUserQualifying,
                                                         long tradePrice,
                                                         bool isShowAsCoins,
                                                         bool? overrideAsync = null,
                                                         bool? overrideUseCache = null)
        {
            var outcome = new Promise<GameObject>();

            var async = overrideAsync ?? _async;
            var useCache = overrideUseCache ?? _useCache;

            var processGroup = new ProcessGroup();
            // Captured here because the instantiation stage receives only the prefab. It is set
            // before the prefab load starts.
            Sprite tradeSprite = null;
            var tradeSpriteOutcome = processGroup.Add<Sprite>();
            LoadTradeSprite(album,
                             tierId,
                             isUserQualifying,
                             isShowAsCoins,
                             async,
                             useCache)
               .Then(tradeSpriteOutcome.OutCome.Dispatch)
               .Fail(outcome.ReportFail);

            var elementPrefabOutcome = processGroup.Add<GameObject>();
            tradeSpriteOutcome.OutCome.Then(sprite =>
                                            {
                                                tradeSprite = sprite;
                                                LoadTradeElementPrefab(async, useCache)
                                                   .Then(elementPrefabOutcome.OutCome.Dispatch)
                                                   .Fail(outcome.ReportFail);
                                            });

            elementPrefabOutcome.OutCome.Then(prefab =>
                                              {
                                                  var go = Instantiator.Instantiate(prefab, parent, false);
                                                  // The element prefab is expected to carry a
                                                  // TradeBoxMarkerView on its root.
                                                  var boxMarkerView = go.GetComponent<TradeBoxMarkerView>();
                                                  boxMarkerView.Initialize(tradeSprite, tradePrice);
                                                  outcome.Dispatch(go);
                                              });

            return outcome;
        }

        private IPromise<GameObject> LoadTradeElementPrefab(bool async, bool useCache)
        {
            return _assetModel.LoadAsset<GameObject>(TradeViewBoxElementPrefabPath, async, useCache);
        }

        /// <summary>
        /// Resolves the tier's UI data, asks it for the trade sprite path that matches the
        /// qualifying and coins flags, then loads that sprite with the same flags.
        /// </summary>
        public IPromise<Sprite> LoadTradeSprite(IAlbum album,
                                                int tierId,
                                                bool isUserQualifying,
                                                bool isShowAsCoins,
                                                bool? overrideAsync = null,
                                                bool? overrideUseCache = null)
        {
            var async = overrideAsync ?? _async;
            var useCache = overrideUseCache ?? _useCache;

            var outcome = new Promise<Sprite>();

            var processGroup = new ProcessGroup();
            var uiDataOutcome = processGroup.Add<BoxUIData>();

            GetUIData(album,
                      tierId,
                      async,
                      useCache)
               .Then(uiDataOutcome.OutCome.Dispatch)
               .Fail(outcome.ReportFail);

            string spritePath = null;
            // Stores the path for the Finally below to use. It stays null when the UI-data lookup
            // fails.
            uiDataOutcome.OutCome.Then(data => spritePath = data.GetTradeSpritePath(isUserQualifying, isShowAsCoins));

            uiDataOutcome.OutCome.Finally(() =>
                                          {
                                              // Loads only when a path was stored. After a failed
                                              // lookup, the failure has already reached outcome
                                              // through the Fail above.
                                              if (spritePath != null)
                                              {
                                                  _assetModel.LoadAsset<Sprite>(spritePath, async, useCache)
                                                             .Then(outcome.Dispatch)
                                                             .Fail(outcome.ReportFail);
                                              }
                                          });

            return outcome;
        }

        /// <summary>
        /// Resolves the flags once and hands them back through the out parameters, so the caller's
        /// follow-up load reuses exactly these values.
        /// </summary>
        private IPromise<BoxUIData> GetBoxUIData_Internal(IAlbum album,
                                                          int tierId,
                                                          bool? overrideAsync,
                                                          bool? overrideUseCache,
                                                          out bool async,
                                                          out bool useCache)
        {
            async = overrideAsync ?? _async;
            useCache = overrideUseCache ?? _useCache;
            return GetUIData(album, tierId, async, useCache);
        }

    }
}
