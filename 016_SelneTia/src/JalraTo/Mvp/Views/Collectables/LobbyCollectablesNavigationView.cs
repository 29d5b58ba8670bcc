/*
 * Lobby variant of the collectables entry button. After the base shows or hides the button on
 * accessibility changes, it refreshes a resizer so the surrounding layout follows the button's
 * visibility.
 */
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables {

	[RequireComponent(typeof(LobbyCollectablesNavigationPresenter))]
	public sealed class LobbyCollectablesNavigationView : CollectablesNavigationView<LobbyCollectablesNavigationPresenter>
	{
		[SerializeField]
		private ResizeRectBasedOnChildren _layoutResizer;

		#region -----Event Handlers-----

		protected override void OnFeatureEnabledChanged(bool isEnabled) {
			base.OnFeatureEnabledChanged(isEnabled);
			_layoutResizer.Refresh();
		}
		#endregion -----Event Handlers-----
	}
}
