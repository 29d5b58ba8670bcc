/*
 * Screen view for collectables whose only added behaviour is stopping its theme clip, with
 * argument 2f, after base teardown on destroy.
 */
using JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Mvp.Views;
using UnityEngine;

namespace JalraTo.Mvp.Views.Collectables
{
	[RequireComponent(typeof(CollectablesScreenPresenter))]
	public class CollectablesScreenView : ViewBehaviour<CollectablesScreenPresenter>
	{
		protected override void OnDestroy()
		{
			base.OnDestroy();
			StopThemeMusic();
		}

		private void StopThemeMusic()
		{
			StopClip ("collectables_embedded/CashmanChroniclesTheme", 2f);
		}
	}
}
