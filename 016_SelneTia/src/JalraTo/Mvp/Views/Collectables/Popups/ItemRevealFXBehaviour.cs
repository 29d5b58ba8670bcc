/*
 * Runs the item reveal for an opened box. Initialize stores the box and then runs a promise chain.
 * The chain first creates one item view per item, made transparent and placed in row containers,
 * and then creates exit-box FX built from the items' rarities. The returned promise fails if
 * either step fails, and the matching error event is raised. Play builds a process group with one
 * process per item view and starts a coroutine that activates and launches each FX in turn. When
 * an FX finishes, its process is dispatched and a landing sound plays, and onComplete is attached
 * to the group's outcome. Dispose destroys the created views and FX and drops the animation state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Views.Collectables.Items;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Promises.Impl;
using SelneTia.Framework.Utilities;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Popups
{
    public class ItemRevealFXBehaviour : IItemRevealFXBehaviour
    {
        private const string ExistingItemLand = "collectables_boxes/ExistingItemLand";
        private const string ItemEmit = "collectables_boxes/ItemEmit";
        private readonly List<ItemView> _itemViews = new List<ItemView>();
        private readonly List<FXTranslation> _exitBoxFxCollection = new List<FXTranslation>();
        /// <summary>
        /// Indexed by row in SelectContainerParent, so it needs at least one entry per row of
        /// items.
        /// </summary>
        private readonly RectTransform[] _itemContainers;
        private readonly int _itemsPerRow;
        private readonly RectTransform _exitBoxFXParent;
        private IOpenedBox _openedBox;
        private IItemFactory _itemFactory;
        private IExitBoxFxFactory _exitBoxFactory;
        private ProcessGroup _playThroughProcessGroup;
        /// <summary>
        /// Holds one process per item view. PlaySequence dispatches entry i when FX i finishes.
        /// </summary>
        private ProcessGroup.Process[] _fxCompleteOutcomes;
        private Transform _fromTransform;
        private ICashmanAudioManager _audioManager;
        /// <summary>
        /// Matches by Id, so an item counts as new if any entry of NewItems shares its Id.
        /// </summary>
        private static readonly Func<IItem, IOpenedBox, bool> IsNewItem = (item, openedBox) => openedBox.NewItems.Any(newItem => newItem.Id == item.Id);
        /// <summary>
        /// Parallel to AllItems: entry i picks the landing clip for item i.
        /// </summary>
        private bool[] _newlyCollected;

        public event Action<Exception> OnCreateItemsError;
        public event Action<Exception> OnCreateExitBoxFXError;

        public ItemRevealFXBehaviour(IAssetModel assetModel, ICashmanAudioManager audioManager, IItemFactory itemFactory, RectTransform[] itemContainers, int itemsPerRow, RectTransform exitBoxFXParent)
        {
            _audioManager = audioManager;
            _itemFactory = itemFactory;
            _itemContainers = itemContainers;
            _itemsPerRow = itemsPerRow;
            _exitBoxFXParent = exitBoxFXParent;
            _exitBoxFactory = new ExitBoxFxFactory(assetModel);
        }

        private bool[] CalculateAreNewItems()
        {
            return _openedBox.AllItems.Select(item => IsNewItem(item, _openedBox)).ToArray();
        }

        public IPromise Initialize(IOpenedBox openedBox, Transform fromTransform)
        {
            _openedBox = openedBox;
            _fromTransform = fromTransform;
            return PrepareItemViewsBeforeRelease();
        }

        public void Play(float delay, float interval, Action onComplete)
        {
            InitializeAnimationPromises(onComplete);
            // Runs on the lobby coroutine group because this class is not a MonoBehaviour and
            // cannot start coroutines itself.
            CoroutineScheduler.Instance.RunCoroutine(PlaySequence(delay, interval), CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }

        private void SetFXInitialPosition(FXTranslation fx)
        {
            // Each FX starts again from its parent's origin before it animates.
            fx.transform.localPosition = Vector3.zero;
        }

        private void InitializeAnimationPromises(Action onComplete)
        {
            _playThroughProcessGroup = new ProcessGroup();
            // onComplete is attached to the group outcome before the processes are added and Init
            // is called.
            _playThroughProcessGroup.OutCome.Then(onComplete);
            // PlaySequence indexes this by FX position, so it relies on the FX factory producing
            // one FX per item view.
            _fxCompleteOutcomes = Enumerable.Range(0, _itemViews.Count).Select(i => _playThroughProcessGroup.Add()).ToArray();
            _playThroughProcessGroup.Init();
        }

        public void Dispose()
        {
            _itemViews.ForEach(view => UnityEngine.Object.Destroy(view.gameObject));
            _exitBoxFxCollection.ForEach(fx => UnityEngine.Object.Destroy(fx.gameObject));
            _itemViews.Clear();
            _exitBoxFxCollection.Clear();
            _playThroughProcessGroup = null;
            _fxCompleteOutcomes = null;
        }

        private IEnumerator PlaySequence(float delay, float interval)
        {
            // The first FX waits delay seconds, and each later FX waits interval more. For
            // example, delay 0.5 and interval 0.2 start FX 0, 1 and 2 at 0.5, 0.7 and 0.9 seconds.
            yield return new WaitForSeconds(delay);

            for (int i = 0; i < _exitBoxFxCollection.Count; i++)
            {
                var fx = _exitBoxFxCollection[i];
                SetFXInitialPosition(fx);
                fx.gameObject.SetActive(true);
                // The completion callback dispatches this FX's process, which triggers the landing
                // sound attached below.
                fx.PlayTranslationAnimation(_fxCompleteOutcomes[i].OutCome.Dispatch);
                // Copied so that the lambda captures this iteration's value rather than the shared
                // loop variable.
                var itemIndex = i;
                _fxCompleteOutcomes[i].OutCome.Then(() => PlayItemLand(itemIndex));
                _audioManager.PlayClip(ItemEmit);
                yield return new WaitForSeconds(interval);
            }
            yield return null;
        }

        private void PlayItemLand(int itemIndex)
        {
            // New items use the same new-item clip that ItemView.PlayReveal plays.
            var clipName = _newlyCollected[itemIndex] ? "collectables_embedded/NewItemLand" : ExistingItemLand;
            _audioManager.PlayClip(clipName);
        }

        private IPromise PrepareItemViewsBeforeRelease()
        {
            // Views are created before the FX because PrepareExitBoxFX passes _itemViews to the FX
            // factory.
            var chain = new PromiseChain();
            chain
                .Chain(CreateItemsAndFX)
                .Chain(PrepareExitBoxFX);
            chain.Do();
            return chain;
        }

        private IPromise CreateItemsAndFX()
        {
            var outcome = new Promise();
            _newlyCollected = CalculateAreNewItems();
            _itemFactory.Create(_openedBox.AllItems, null, false, areNewlyCollected: _newlyCollected)
                .Then(createdViews =>
                {
                    _itemViews.Clear();
                    _itemViews.AddRange(createdViews);
                    var index = 0;
                    foreach (var view in _itemViews)
                    {
                        view.Alpha = 0;
                        // Passing false keeps the view's local layout values instead of preserving
                        // its world position.
                        view.transform.SetParent(SelectContainerParent(index++), false);
                    }
                    // Forces a layout pass so the views sit in their containers before the FX step
                    // uses them.
                    Canvas.ForceUpdateCanvases();
                    outcome.Dispatch();
                })
                .Fail(ex =>
                {
                    // The error goes both to event listeners and to the returned promise.
                    OnCreateItemsError.Call(ex);
                    outcome.ReportFail(ex);
                });
            return outcome;
        }

        private IPromise PrepareExitBoxFX()
        {
            var outcome = new Promise();
            // One rarity per item in AllItems order, so FX i lines up with item view i.
            var rarities = _openedBox.AllItems.Select(item => item.Rarity).ToArray();
            _exitBoxFactory.Create(rarities, _exitBoxFXParent, _itemViews)
                .Then(createdFX =>
                {
                    _exitBoxFxCollection.Clear();
                    _exitBoxFxCollection.AddRange(createdFX);
                    foreach (var fx in createdFX)
                    {
                        // Kept inactive until PlaySequence positions and activates it.
                        fx.gameObject.SetActive(false);
                    }
                    outcome.Dispatch();
                })
                .Fail(ex =>
                {
                    OnCreateExitBoxFXError.Call(ex);
                    outcome.ReportFail(ex);
                });
            return outcome;
        }

        private RectTransform SelectContainerParent(int itemIndex)
        {
            // With 4 items per row, index 5 gives floor(5/4) = 1, which is the second container.
            var row = Mathf.FloorToInt(itemIndex / (float)_itemsPerRow);
            return _itemContainers[row];
        }
    }
}
