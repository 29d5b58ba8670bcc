/*
 * Creates the fly-out effect for items leaving a box, one FXTranslation per item rarity. Single
 * creation first loads the rarity configuration database, then the effect prefab whose path that
 * configuration gives for the rarity. It then instantiates the prefab under a parent and aims it
 * at the target item view's RectTransform. When the animation finishes, that item view's alpha is
 * set to 1. Batch creation pairs rarities with target views and parents by position and runs each
 * single creation as a process in a ProcessGroup. It resolves with every effect once all finish,
 * or fails through the group.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Views.Collectables.Items;
using SelneTia.Framework.Promises.Impl;
using UnityEngine;
using SelneTia.JalraTo.Collectables.Assets;
using SelneTia.JalraTo.Data.Collectables.Items;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Popups
{
    public class ExitBoxFxFactory : IExitBoxFxFactory
    {
        private readonly IAssetModel _assetModel;
        /// <summary>
        /// One config asset per factory. It is loaded before every prefab lookup because
        /// LoadFXPrefab reads its Asset property.
        /// </summary>
        private readonly ItemRarityConfigurationsDatabaseLoadableAsset _itemRarityConfigAsset = new ItemRarityConfigurationsDatabaseLoadableAsset();

        public ExitBoxFxFactory(IAssetModel assetModel)
        {
            this._assetModel = assetModel;
        }

        // Creates multiple fxs if itemRarities.Length = targetItemsViews.Length
        public IPromise<IEnumerable<FXTranslation>> Create(IEnumerable<int> itemRarities, Transform sharedParent, IEnumerable<ItemView> targetItemsViews, IEnumerable<Transform> parents = null)
        {
            Promise<IEnumerable<FXTranslation>> outcome = new Promise<IEnumerable<FXTranslation>>();

            // Convert list into many processes
            ProcessGroup processGroup = new ProcessGroup();
            var results = new List<FXTranslation>();
            // Null when no parents are passed. nextParent only advances it when sharedParent is
            // null.
            var parentEnumerator = parents?.GetEnumerator();
            var targetEnumerator = targetItemsViews.GetEnumerator();
            Func<Transform> nextParent = () =>
            {
                if (sharedParent != null)
                    return sharedParent;

                parentEnumerator.MoveNext();
                return parentEnumerator.Current;
            };

            foreach (var itemRarity in itemRarities)
            {
                // Rarities and target views are paired by position, so the third rarity's effect
                // flies toward the third item view.
                targetEnumerator.MoveNext();
                var itemView = targetEnumerator.Current;
                var parent = nextParent();

                // The process is registered before the asynchronous create starts, and is marked
                // complete only after its effect has been added to results.
                var itemCreateProcess = processGroup.Add();
                Create(itemRarity, parent, itemView)
                    .Then(fx =>
                    {
                        // Effects are appended as each creation completes, so the list order
                        // follows completion and not necessarily input order.
                        results.Add(fx);
                        itemCreateProcess.OutCome.Dispatch();
                    }).Fail(processGroup.OutCome.ReportFail);
            }

            parentEnumerator?.Dispose();
            targetEnumerator.Dispose();

            processGroup.OutCome
                .Then(() =>
                {
                    outcome.Dispatch(results);
                }).Fail(outcome.ReportFail);

            // Init runs only after every process has been added and the outcome handlers attached.
            processGroup.Init();
            return outcome;
        }

        public IPromise<FXTranslation> Create(int itemRarity, Transform parent, ItemView targetItemView)
        {
            Promise<FXTranslation> outcome = new Promise<FXTranslation>();

            PromiseChain chain = new PromiseChain();

            GameObject prefab = null;
            // The order matters: the prefab path comes from the rarity config, so the config must
            // finish loading first.
            chain
                .Chain(AddLoadRarityConfig)
                .Chain(() => LoadFXPrefab(itemRarity, result => prefab = result));
            chain
                .Then(() =>
                {
                    outcome.Dispatch(CreateFXInstance(prefab, parent, targetItemView));
                })
                .Fail(outcome.ReportFail);

            chain.Do();
            return outcome;
        }

        private FXTranslation CreateFXInstance(GameObject prefab, Transform parent, ItemView targetItemView)
        {
            GameObject instance = Instantiator.Instantiate(prefab, parent);
            var fx = instance.GetComponent<FXTranslation>();
            fx.TargetFxRectTransform = targetItemView.GetComponent<RectTransform>();
            // The target item view's alpha is set back to 1 when the effect finishes its
            // animation.
            fx.OnFinishAnim.AddListener(() => { targetItemView.Alpha = 1; });
            return fx;
        }

        private IPromise LoadFXPrefab(int itemRarity, Action<GameObject> prefabSetter)
        {
            Promise outcome = new Promise();
            // Looks up the configuration for this rarity and takes its ExitBoxFx asset path.
            string assetPath = _itemRarityConfigAsset.Asset.GetConfig(itemRarity).ExitBoxFx;

            _assetModel.LoadAsset<GameObject>(assetPath)
                .Then((GameObject prefab) =>
                {
                    prefabSetter.Invoke(prefab);
                    outcome.Dispatch();
                })
                .Fail(outcome.ReportFail);

            return outcome;
        }
        
        private IPromise AddLoadRarityConfig()
        {
            Promise outcome = new Promise();
            _itemRarityConfigAsset.LoadAsset(_assetModel)
                .Then((ItemRarityConfigurationDatabase asset) =>
                {
                    // The loaded database is not used here; later steps read it through
                    // _itemRarityConfigAsset.Asset.
                    outcome.Dispatch();
                })
                .Fail(outcome.ReportFail);
            return outcome;
        }
    }
}
