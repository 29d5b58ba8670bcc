/*
 * Loading screen for a game. It shows the logo, character art, background and feature list from
 * presenter values, and reports download progress as a percentage while a game loads. Logo and
 * features are applied as soon as the view is enabled; character and background are set only when
 * they change. Disabling the view unsubscribes and plays a reveal sound.
 */
namespace SelneTia.JalraTo.Views
{
	using Framework.Audio;
	using Framework.Mvp;
	using Mvp.Localization;
	using Mvp.Presenters;
	using Mvp.Views;
	using UnityEngine;
	using UnityEngine.UI;

	public class GameLoaderView : PreloaderView<GameLoaderPresenter>
	{
		public Image GameLogo;
		public Image GameCharacter;
		public Image Background;

		public Transform FeaturePrefab;
		public Transform FeatureContainer;

		public Text PercentageText;

		private bool _shouldUsePercentageText;

		public void OnEnable()
		{
			base.OnEnable();

			Presenter.GameLogo.OnChange += SetLogo;
			Presenter.GameCharacter.OnChange += SetCharacter;
			Presenter.Background.OnChange += SetBackground;
			Presenter.Features.OnChange += SetFeatures;

			SetLogo(Presenter.GameLogo.Value);
			SetFeatures(Presenter.Features.Value);
		}

		public void OnDisable()
		{
			base.OnDisable();

			Presenter.GameLogo.OnChange -= SetLogo;
			Presenter.GameCharacter.OnChange -= SetCharacter;
			Presenter.Background.OnChange -= SetBackground;
			Presenter.Features.OnChange -= SetFeatures;
			PlayClip("Slot Reveal", 0f, false, AudioGroups.Sounds, 1f);
		}

		protected virtual void SetLogo(Sprite logo)
		{
			GameLogo.sprite = logo;
		}

		protected virtual void SetCharacter(Sprite character)
		{
			GameCharacter.sprite = character;
		}

		protected virtual void SetBackground(Sprite background)
		{
			Background.sprite = background;
		}

		/// <summary>
		/// A null list keeps the current rows. Otherwise only children carrying a
		/// GameLoaderFeatureView are destroyed, leaving other children of the container, and one
		/// new row is added per feature.
		/// </summary>
		protected virtual void SetFeatures(System.Collections.Generic.IList<FeatureInfo> features)
		{
			if (features == null)
			{
				return;
			}

			foreach (Transform childTransform in FeatureContainer)
			{
				var featureView = childTransform.gameObject.GetComponent<GameLoaderFeatureView>();
				if (featureView != null)
				{
					Destroy(childTransform.gameObject);
				}
			}

			foreach (var feature in features)
			{
				var go = Instantiate(FeaturePrefab);
				go.SetParent(FeatureContainer, false);

				var view = go.GetComponent<GameLoaderFeatureView>();
				view.Info.text = feature.info;
				view.Icon.sprite = feature.sprite;
			}
		}

		protected override bool IsConfiguredCorrectly
		{
			get { return base.IsConfiguredCorrectly && PercentageText != null; }
		}

		/// <summary>
		/// Only game loads show a percentage, starting at "0 %"; any other load type clears it.
		/// </summary>
		protected override void OnLoadingTypeChanged(LoadType value)
		{
			LoadingText.text = Translate(TranslationKeys.LOADING_DOWNLOADING_SLOT_TEXT);
			if (value == LoadType.Game)
			{
				_shouldUsePercentageText = true;
				PercentageText.text = "0 %";
			}
			else
			{
				_shouldUsePercentageText = false;
				PercentageText.text = string.Empty;
			}
		}

		protected override void OnLoadingProgressChanged(float progress)
		{
			base.OnLoadingProgressChanged(progress);
			
			if (_shouldUsePercentageText)
			{
				// Above 0.99 the percentage is cleared and not shown again until the loading type
				// changes. Below that it is rounded, e.g. 0.456 shows "46 %".
				if (progress > 0.99f)
				{
					LoadingText.text = Translate(TranslationKeys.LOADING_DOWNLOADING_SLOT_TEXT);
					_shouldUsePercentageText = false;
					PercentageText.text = string.Empty;
				}
				else
				{
					PercentageText.text = string.Format("{0} %", Mathf.RoundToInt(progress * 100));
				}
			}
		}
	}
}
