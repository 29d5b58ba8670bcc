/*
 * Loads the daily wheel "reward won" popup after a delay. It picks the jackpot prefab when the
 * presenter reports a vault reward and the coin prefab otherwise. It also turns on the parent
 * AutoBlurOverlay: at once in Awake for the vault case, or a further _coinsWonBlurDelay seconds
 * after loading for coins. The delayed load runs as a coroutine in the lobby group and is stopped
 * in OnDestroy.
 */
using System;
using System.Collections;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.Mvp.Views.Overlay;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Async;
using SelneTia.Framework.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelneTia.JalraTo.CashmanRewards.Views.DailyWheel
{
    public class DailyWheelRewardWonViewLoader :
        AbstractSubViewLoaderViewBehaviour<GenericDailyWheelRewardPresenter>
    {
        [PrefabPath("Coin won popup prefab")] [SerializeField]
        private string _popupCoinWonUrl;

        [PrefabPath("jackpot won popup prefab")] [SerializeField]
        private string _popupJackPotUrl;


        private IEnumerator _loadAfterDelayCoroutine;
        [SerializeField] private float _loadDelay = 2;
        [SerializeField] private float _coinsWonBlurDelay = 2;

        /// <summary>
        /// The overlay is looked up on every read and may be null when no parent has one.
        /// </summary>
        private AutoBlurOverlay AutoBlurOverlay => GetComponentInParent<AutoBlurOverlay>();

        protected override string[] PrefabPaths
        {
            get
            {
                // IsVault true gives the jackpot prefab path; false gives the coin prefab path.
                // Exactly one path is ever loaded.
                var url = !Presenter.IsVault ? _popupCoinWonUrl : _popupJackPotUrl;
                return new[] {url};
            }
        }

        protected override void Awake()
        {
            base.Awake();

            if (Presenter.IsVault)
            {
                EnableBlur();
            }

            // With the default values of 2 and 2, the popup loads about 2 seconds after Awake and
            // the coin blur follows about 2 seconds later.
            _loadAfterDelayCoroutine = SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(
                CoroutineScheduler.ExecuteAfterSeconds(_loadDelay, LoadSubViews),
                CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }

        protected override void LoadSubViews()
        {
            //enable coins blur, but not for the vault popup, it has it's own autoblur
            if (!Presenter.IsVault)
            {
                new SystemDeferredCall(TimeSpan.FromSeconds(_coinsWonBlurDelay),
                    EnableBlur, true);
            }

            base.LoadSubViews();
        }

        private void EnableBlur()
        {
            var autoBlurOverlay = AutoBlurOverlay;
            // Without an overlay in the parent chain, no blur is applied.
            if (autoBlurOverlay != null)
            {
                autoBlurOverlay.enabled = true;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Stopping the pending coroutine keeps LoadSubViews from running after the loader has
            // been destroyed.
            SingletonBehaviour<CoroutineScheduler>.Instance.StopCoroutine(_loadAfterDelayCoroutine,
                CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }
    }
}
