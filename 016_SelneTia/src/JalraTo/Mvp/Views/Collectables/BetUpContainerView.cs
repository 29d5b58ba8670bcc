/*
 * Shows a row of box-tier icons while the presenter's BetUpActive flag is on. Turning it on clones
 * one icon per presenter tier from a template and starts following CurrentMaxTierName. Each tier
 * change re-marks which icons the total bet reaches, makes the panel fully visible, and restarts a
 * countdown that sets alpha to 0 after _showForSeconds. Turning it off stops following, hides the
 * panel and destroys the clones.
 */
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Domains.Collectables;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
	[RequireComponent(typeof(BetUpContainerPresenter))]
	public class BetUpContainerView : ViewBehaviour<BetUpContainerPresenter>
	{
		[SerializeField] private BetUpBoxView _betUpBoxView = null;
		[SerializeField] private RectTransform _container = null;
		[SerializeField] private CanvasGroup _canvasGroup = null;
        [SerializeField] private float _showForSeconds = 4;

        private readonly IList<BetUpBoxView> _views = new List<BetUpBoxView>();
		private SystemDeferredCall _deferredHide;

		private void Awake()
		{
			Presenter.BetUpActive.AddListenerAndCallIt(OnBetUpActiveChanged);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Presenter.BetUpActive.OnChange -= OnBetUpActiveChanged;
			DisposeDeferredHide();
		}

		private void OnBetUpActiveChanged(bool active)
		{
			if (active)
			{
				Enable();
			}
			else
			{
				Disable();
			}
		}

		private void Enable()
		{
			CreateBoxViews();
			Presenter.CurrentMaxTierName.AddListenerAndCallIt(OnAvailableTierChanged);
		}

		private void Disable()
		{
			Presenter.CurrentMaxTierName.OnChange -= OnAvailableTierChanged;
			Hide();
			DestroyBoxViews();
		}

		private void DestroyBoxViews()
		{
			foreach (BetUpBoxView view in _views)
			{
				Destroy(view.gameObject);
			}
			_views.Clear();
		}

		private void CreateBoxViews()
		{
			// The template is active only while cloning, so each copy starts active; afterwards
			// the template is deactivated so it never shows itself.
			_betUpBoxView.gameObject.SetActive(true);

			foreach (var tier in Presenter.BoxTiers)
			{
				var boxView = Instantiator.Instantiate(_betUpBoxView, _container, false);
				boxView.Initialize(tier);
				_views.Add(boxView);
			}

			_betUpBoxView.gameObject.SetActive(false);
		}


		private void OnAvailableTierChanged(string tierName)
		{
			UpdateView();
		}

		private void UpdateView()
		{
			// Any pending hide is aborted first so that only the new countdown can hide the panel.
			DisposeDeferredHide();

			long totalBet = Presenter.TotalBet;
			for (int i = 0; i < _views.Count; i++)
			{
				var view = _views[i];
				// An icon is enabled when its tier has a qualifying bet at or below the total;
				// e.g. with a total of 500, a tier needing 500 is enabled, while one needing 600
				// or having no bet is not.
				view.IsViewEnabled = view.BoxTier.QualifyingBet != null && !(view.BoxTier.QualifyingBet > totalBet);
                UnityEngine.Debug.LogFormat("[BetUpContainerView] minBet: {0} > totalBet: {1} > enable: {2}", view.BoxTier.QualifyingBet, totalBet, (view.BoxTier.QualifyingBet != null && view.BoxTier.QualifyingBet < totalBet));
            }

            _canvasGroup.alpha = 1;
            RestartHideCountdown();
        }

		private void DisposeDeferredHide()
		{
			if (_deferredHide != null)
			{
				_deferredHide.Abort();
				_deferredHide = null;
			}
		}

		private void RestartHideCountdown()
		{
			_deferredHide = new SystemDeferredCall(TimeSpan.FromSeconds(_showForSeconds), Hide, true);
		}

		private void Hide()
		{
			_canvasGroup.alpha = 0;
		}
	}
}
