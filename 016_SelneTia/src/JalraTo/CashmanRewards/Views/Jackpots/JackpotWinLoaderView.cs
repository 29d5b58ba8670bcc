/*
 * Loads the jackpot win sub-view, choosing the prefab by the presenter's jackpot display type.
 * Loading waits until that value first changes. The handler then unsubscribes, so the sub-views
 * load only once.
 */
using SelneTia.JalraTo.CashmanRewards.Presenters.Jackpots;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Mvp.Views;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.Jackpots
{
    [RequireComponent(typeof(JackpotWinLoaderPresenter))]
    public class JackpotWinLoaderView : AbstractSubViewLoaderViewBehaviour<JackpotWinLoaderPresenter>
    {
        [SerializeField]
        [PrefabPath("Default Jackpot Win View")]
        private string _normalJackpotPrefabPath;

        [SerializeField]
        [PrefabPath("Mystery Gift Jackpot Win View")]
        private string _mysteryGiftPrefabPath;

        #region

        protected override string[] PrefabPaths
        {
            get
            {
                // MysteryGift selects the mystery gift prefab. Every other display type falls
                // through to the default prefab.
                switch (Presenter.JackpotDisplayType.Value)
                {
                    case SelneTia.CyleBex.DataContracts.JackpotDisplayType.MysteryGift:
                        return new [] {_mysteryGiftPrefabPath};
                }
                
                return new [] {_normalJackpotPrefabPath};
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Loading is deferred until the presenter publishes a display type, so PrefabPaths
            // reads a value that has been set.
            Presenter.JackpotDisplayType.OnChange += OnJackpotValueSet;
        }

        private void OnJackpotValueSet(SelneTia.CyleBex.DataContracts.JackpotDisplayType jackpotDisplayType)
        {
            // Unsubscribing before loading makes this one-shot; later changes do not reload the
            // sub-views.
            Presenter.JackpotDisplayType.OnChange -= OnJackpotValueSet;
            
            LoadSubViews();
        }

        #endregion
    }
}
