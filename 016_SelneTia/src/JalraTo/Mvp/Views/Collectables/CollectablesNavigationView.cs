/*
 * Base for the collectables entry button. It sets the button's audio model, puts it under view
 * state control and listens to the presenter's feature accessibility value. When the feature
 * becomes inaccessible, the whole object is deactivated and the click listener removed; when it
 * becomes accessible again, both are restored. Subclasses can override the accessibility handler
 * and the click action.
 */
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.UI;
using SelneTia.CyleBex.Core.Async;
using SelneTia.JalraTo.Data.Collectables.Boxes;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using SelneTia.JalraTo.Audio;

namespace SelneTia.JalraTo.Mvp.Views.Collectables {

	[RequireComponent(typeof(CollectablesNavigationPresenter))]
	public abstract class CollectablesNavigationView<TCollectablesNavigationPresenter> : CashmanViewBehaviour<TCollectablesNavigationPresenter>
		where TCollectablesNavigationPresenter : CollectablesNavigationPresenter
	{
		[FormerlySerializedAs("_collectablesButton")] [SerializeField]
		protected CashmanButton CollectablesButton;

		#region -----Event Handlers-----

		protected override void Awake() {
			CollectablesButton.SetAudioModel(CashmanAudioModel);
			AddViewStateButton(CollectablesButton);

			Presenter.IsFeatureAccessible.AddListenerAndCallIt(OnFeatureEnabledChanged);
			base.Awake();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			// Unsubscribes from the accessibility value registered in Awake.
			Presenter.IsFeatureAccessible.OnChange -= OnFeatureEnabledChanged;
		}

		protected virtual void OnFeatureEnabledChanged(bool isEnabled) {
			// Deactivating the object hides the button entirely rather than just disabling it.
			gameObject.SetActive(isEnabled);
			if(isEnabled) {
				CollectablesButton.onClick.AddListener(OnNavigateToCollectablesClicked);
			} else {
				CollectablesButton.onClick.RemoveListener(OnNavigateToCollectablesClicked);
			}
		}

		protected virtual void OnNavigateToCollectablesClicked() {
			Presenter.NavigateToCollectables();
		}

		#endregion -----Event Handlers-----
	}
}
