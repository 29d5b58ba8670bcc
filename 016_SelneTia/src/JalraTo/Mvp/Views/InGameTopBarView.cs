/*
 * Hides the jackpot bar in portrait and shows it otherwise. The current orientation is applied as
 * soon as the view is enabled, and later changes are followed until it is disabled.
 */
namespace SelneTia.JalraTo.Mvp.Views
{
	using Framework.Mvp;
	using Jackpots;
	using Presenters;
	using UnityEngine;

	public class InGameTopBarView : ViewBehaviour<InGameTopBarPresenter>
	{
		public GameObject JackpotBar;

		protected void Awake()
		{
			JackpotBar.AddComponent<JackpotTickerInGameView>();
		}

		public void OnEnable()
		{
			Presenter.IsPortrait.OnChange += OnPortraitModeChanged;
			OnPortraitModeChanged(Presenter.IsPortrait.Value);
		}

		public void OnDisable()
		{
			Presenter.IsPortrait.OnChange -= OnPortraitModeChanged;
		}

		private void OnPortraitModeChanged(bool isPortrait)
		{
			JackpotBar.SetActive(!isPortrait);
		}
	}
}
