/*
 * Game info popup that spawns a far-off render camera, loads a cabinet model into it and shows the
 * camera's output on a RawImage beside the game's logo, texts and bet buttons. Loading is a
 * promise chain: LoadInitAssets sets the current game, the camera prefab loads, then the cabinet,
 * then the render texture is made and UpdateView fills the panel. Bet buttons are split into
 * normal and jackpot groups. A click turns off interaction, waits for the click sound, then passes
 * the chosen game to the presenter. The cabinet's init callback wires the jackpot ticker.
 */
namespace SelneTia.JalraTo.Views
{
	using Data.GameInfo;
	using Framework.Mvp;
	using Mvp.Presenters;
	using Mvp.Presenters.GameInfo;
	using Framework.Utility.Timer;
	using Framework.Audio;
	using Framework.Mvp.Models.Games;
	using Framework.Mvp.Views.GameInfo;
	using Framework.Mvp.Models.Gdk;
	using GameInfo;
	using System.Linq;
	using SelneTia.CyleBex.Core.Logging;
	using SelneTia.CyleBex.Core.Promises;
	using Render;
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	using SelneTia.CyleBex.DataContracts;

	[RequireComponent(typeof(GameInfoPresenter))]
	[RequireComponent(typeof(CanvasGroup))]
	public class GameInfoView : Mvp.Views.ViewBehaviour<GameInfoPresenter>
	{
		private const string CameraPrefabPath = "ui/RenderToTexture";
		private const float renderTextureAspectRatio = 0.78f; // Ratio of width/height
		[SerializeField] private Image _gameLogo;
		[SerializeField] private Text _gameDescription;
		[SerializeField] private Text _gameCopyright;
		[SerializeField] private GameObject _betButtonsContainer;
		[SerializeField] private GameObject _buttonNormalBet;
		[SerializeField] private GameObject _buttonJackpotBet;
		[SerializeField] private RawImage _renderTextureRawImage;
		[SerializeField] private Button _closeButton;
		[SerializeField] private GameObject _jackpotButtonsContainer;
		[SerializeField] private GameObject _jackpotButtonsParentContainer;
		[SerializeField] private GameInfoConfiguratorDatabase GameInfoConfiguratorDatabase;
		[SerializeField] private Image JackpotButtonsFrameImage;

		private RenderToTextureComponent _renderComponent;
		private CanvasGroup _canvasGroup;
		private RenderTexture renderTexture;
		private CabinetConfiguratorLoader _cabinetConfiguratorLoader = new CabinetConfiguratorLoader();
		private CabinetView _cabinetView;

		public event Action OnViewUpdated;

		/// <summary>
		/// Resolved from the rendered cabinet object on first read. UpdateJackpot and
		/// OnJackpotTextChanged read the backing field directly, so they only see the cabinet once
		/// this property has been read, which SetupCabinetToShow does before initialising it.
		/// </summary>
		private CabinetView CabinetView
		{
			get
			{
				if (_cabinetView == null && _renderComponent.RenderedObject != null)
				{
					_cabinetView = _renderComponent.RenderedObject.GetComponent<CabinetView>();
				}

				return _cabinetView;
			}
		}

		private void Awake()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
		}

		/// <summary>
		/// Presenter OnLoaded handler; restores the interaction that BetButtonClicked turned off.
		/// </summary>
		private void OnLoaded()
		{
			_canvasGroup.interactable = true;
		}

		private void OnEnable()
		{
			_closeButton.onClick.AddListener(OnClose);

			Presenter.OnLoaded += OnLoaded;
			Presenter.JackpotDisabled += JackpotDisabled;
		}

		private void OnDisable()
		{
			_closeButton.onClick.RemoveListener(OnClose);

			Presenter.OnLoaded -= OnLoaded;
			Presenter.JackpotDisabled -= JackpotDisabled;
		}

		/// <summary>
		/// A RenderTexture holds GPU memory that garbage collection alone does not release, so it
		/// is destroyed explicitly along with the spawned camera object before the presenter is
		/// disposed.
		/// </summary>
		private void OnDestroy()
		{
			if(_renderComponent != null)
			{
				Destroy(_renderComponent.gameObject);
			}

			if (renderTexture != null)
			{
				DestroyImmediate(renderTexture);
				renderTexture = null;
				GC.Collect();
			}
			
			InvalidateLambdas();
			Presenter.Dispose();
		}

		/// <summary>
		/// The counter offsets this popup's render camera, so popups created one after another
		/// place their cameras at different spots.
		/// </summary>
		public void LoadInitAssets(IGameConfiguration game, int gameInfoCounter)
		{
			Presenter.CurrentGame = game;
			LoadCabinetCameraComponent(CameraPrefabPath, gameInfoCounter);
		}

		private void LoadCabinetCameraComponent(string path, int gameInfoCounter)
		{
			Presenter.LoadAsset<UnityEngine.Object>(path, false, true)
				.Then(Lambda<UnityEngine.Object>(renderObject =>
				{
					// Camera x is 1000 plus 100 per counter step, e.g. a counter of 3 gives x =
					// 1300.
					int cameraPositionLimit = 1000; //Keep all cameras far away
					int cameraPositionMultiplier = 100; //Game info counter will make them stack way away each time

					var renderCameraFar = Instantiate(renderObject, new Vector3(cameraPositionLimit + (gameInfoCounter * cameraPositionMultiplier), 0, 0), Quaternion.identity) as GameObject;
					_renderComponent = renderCameraFar.GetComponent<RenderToTextureComponent>();

					// Without the render component the chain stops here: the cabinet is not loaded
					// and the panel is not filled.
					if (_renderComponent == null)
					{
						Log.Error(this, "Missing RenderToTextureComponent in Camera Component prefab");
						return;
					}

					LoadCabinetGraphics();
				}))
				.Fail(Lambda<Exception>(error =>
				{
					Log.Error(this, "Problem while loading Cabinet Camera Component prefab");
				}));
		}

		/// <summary>
		/// Runs only after the camera exists, because the cabinet instance is attached to its
		/// render component as the rendered object.
		/// </summary>
		private void LoadCabinetGraphics()
		{
			_cabinetConfiguratorLoader
				.Load(AssetModel)
				.Then(Lambda<UnityEngine.Object>(asset =>
				{
					var cabinetPrefab = Instantiate(asset) as GameObject;
					_renderComponent.RenderedObject = cabinetPrefab;

					// RenderedObject is set before UpdateView because the CabinetView property
					// finds the cabinet through it.
					CreateCabinetRenderTexture();
					UpdateView(Presenter.CurrentGame);
				}))
				.Fail(Lambda<Exception>(error =>
				{
					Log.Error(this, error.Message);
				}));
		}

		private void CreateCabinetRenderTexture()
		{
			// Height matches the screen and width is 0.78 of it, truncated. For example, a 1080 px
			// tall screen gives an 842 x 1080 texture with a 24-bit depth buffer.
			renderTexture = new RenderTexture((int)(Screen.height * renderTextureAspectRatio), Screen.height, 24);
			_renderComponent.SetTextureTarget(renderTexture);

			_renderTextureRawImage.texture = renderTexture;
		}

		/// <summary>
		/// Also run again from JackpotDisabled. Each run rebuilds the texts, frame sprite, logo and
		/// buttons and initialises the cabinet again.
		/// </summary>
		public void UpdateView(IGameConfiguration game)
		{
			var data = Presenter.CreateGameInfoData(game);
			_gameDescription.text = data.DescriptionText;
			_gameCopyright.text = data.CopyrightText;

			// Per-game jackpot frame art is keyed by the game's spritesheet name.
			var customGameInfo = GameInfoConfiguratorDatabase.GetJackpotInfo(game.SpritesheetName);
			JackpotButtonsFrameImage.sprite = customGameInfo.JackpotButtonsFrameSprite;

			LoadGameLogo(data);
			CreateBetButtons(data);
			SetupCabinetToShow(data.GameConfiguration);
		}

		private void LoadGameLogo(GameInfoData data)
		{
			// The logo path comes from the presenter's current game, not from the passed data; a
			// null sprite leaves the previous logo in place.
			var promise = LoadAsset<Sprite>(Presenter.CurrentGame.GetLogoPath(), true);
			promise.Then(Lambda<Sprite>(sprite =>
			{
				if (sprite != null)
				{
					_gameLogo.sprite = sprite;
				}
			}))
			.Fail(Lambda<Exception>(error =>
			{
				Log.Error(this, error.Message);
			}));
		}

		/// <summary>
		/// With no cabinet view found, the cabinet is skipped and its callback never wires the
		/// jackpot, but OnViewUpdated still fires.
		/// </summary>
		private void SetupCabinetToShow(IGameConfiguration configuration)
		{
			if (CabinetView != null)
			{
				CabinetView.InitCabinet(Presenter, configuration, () =>
				{
					UpdateJackpot();
				});
			}

			if (OnViewUpdated != null)
			{
				OnViewUpdated();
			}
		}

		private void CreateBetButtons(GameInfoData data)
		{
			// UpdateView can run again, for example when the jackpot is disabled, so the earlier
			// normal and jackpot bet buttons are removed first.
			var buttons = _betButtonsContainer.GetComponentsInChildren<Button>().Concat(_jackpotButtonsContainer.GetComponentsInChildren<Button>());
			foreach(var button in buttons)
			{
				Destroy(button.gameObject);
			}

			// Both groups are listed highest total bet first.
			var jackpotButtons = data.BetButtons
				.Where(buttonData => buttonData.HasJackpot)
				.OrderByDescending(buttonData => buttonData.TotalBetAmount);

			var normalButtons = data.BetButtons
				.Where(buttonData => !buttonData.HasJackpot)
				.OrderByDescending(buttonData => buttonData.TotalBetAmount);

			SetButtons(_betButtonsContainer, normalButtons.ToArray(), _buttonNormalBet, "Game Launch");
			// The whole jackpot section is hidden when no button carries a jackpot.
			if (jackpotButtons.Count() > 0)
			{
				_jackpotButtonsParentContainer.SetActive(true);
				SetButtons(_jackpotButtonsContainer, jackpotButtons.ToArray(), _buttonJackpotBet, "Game Launch With Jackpot");
			}
			else
			{
				_jackpotButtonsParentContainer.SetActive(false);
			}
		}

		/// <summary>
		/// Each button is appended as the last child, so the children follow the array's order. The
		/// given launch sound is passed on to the click handler.
		/// </summary>
		private void SetButtons(GameObject container, GameInfoBetButtonData[] buttonsData, GameObject buttonBet, string playEnabledClick)
		{
			foreach (var buttonData in buttonsData)
			{
				var buttonObject = Instantiate(buttonBet); 
				var rectTransform = buttonObject.GetComponent<RectTransform>();
				rectTransform.SetParent(container.transform, false);
				rectTransform.SetAsLastSibling();

				var buttonView = buttonObject.GetComponent<GameInfoBetButtonView>();
				buttonView.PlayAmountText.text = buttonData.Text;
				buttonView.SetLockedState(buttonData.Locked);

				var button = buttonView.Button;
				if (buttonData.Locked == false)
				{
					// Built per button, so each listener keeps its own coin denomination.
					var payload = new CurrentGamePayload(Presenter.CurrentGame, buttonData.CoinDenomination);
					button.onClick.AddListener(() => BetButtonClicked(payload, playEnabledClick));
				}
				else
				{
					// A negative unlock level shows no number.
					buttonView.LevelLockedText.text = buttonData.UnlockLevel >= 0 ? buttonData.UnlockLevel.ToString() : string.Empty;
					buttonView.Disable();
				}
			}
		}

		/// <summary>
		/// Interaction stays off until the presenter raises OnLoaded. The game is selected 0.1 s
		/// after the click clip's length, e.g. a 0.3 s clip gives a 0.4 s delay.
		/// </summary>
		private void BetButtonClicked(CurrentGamePayload payload, string buttonClickedSound)
		{
			_canvasGroup.interactable = false;
			var clip = PlayClip("Button Click", 0f, false, AudioGroups.Sounds, 1f);
			var delayTime = clip.clip.length + 0.1f;
			this.SetTimeout(() => OnClickSoundComplete(payload, buttonClickedSound), delayTime);
		}

		private void OnClickSoundComplete(CurrentGamePayload payload, string buttonClickedSound)
		{
			PlayClip(buttonClickedSound, 0f, false, AudioGroups.Sounds, 1f);
			PlayClip("Cashman Rewards Click", 0f, false, AudioGroups.Sounds, 1f);
			Presenter.OnGameSelected(payload);
		}

		/// <summary>
		/// The close button stays disabled until SetVisible(true) enables it again.
		/// </summary>
		public void OnClose()
		{
			_closeButton.interactable = false;
			PlayClip("Game Info Message Close", 0f, false, AudioGroups.Sounds, 1f);
			Presenter.Close();
		}

		/// <summary>
		/// Hiding pauses camera rendering and fades the group to alpha 0 while keeping the object
		/// active. Both branches need the render component, so this must follow a successful camera
		/// load.
		/// </summary>
		public void SetVisible(bool isVisible)
		{
			if (isVisible)
			{
				ResumeRenderTexture();
				_closeButton.interactable = true;
			}
			else
			{
				PauseRenderTexture();
				_closeButton.interactable = false;
			}
		}

		public void ResumeRenderTexture()
		{
			_renderComponent.EnableRendering();
			_canvasGroup.alpha = 1;
		}

		public void PauseRenderTexture()
		{
			_renderComponent.DisableRendering();
			_canvasGroup.alpha = 0;
		}

		#region Jackpot

		private void JackpotDisabled()
		{
			UpdateView(Presenter.CurrentGame);
		}

		/// <summary>
		/// Removing the handler before adding it leaves exactly one subscription even when this
		/// runs again after a later UpdateView. The handler is subscribed before JackpotCreated, so
		/// any value change the presenter raises from then on reaches the cabinet.
		/// </summary>
		public void UpdateJackpot()
		{
			ResetJackpot();

			if (_cabinetView != null)
			{
				_cabinetView.SetJackpotEnabled(Presenter.JackpotGame);
			}

			Presenter.OnJackpotValueChanged += OnJackpotTextChanged;
			Presenter.JackpotCreated();
		}

		public void ResetJackpot()
		{
			Presenter.OnJackpotValueChanged -= OnJackpotTextChanged;
		}

		/// <summary>
		/// Skipped while no cabinet has been resolved or no jackpot game is set.
		/// </summary>
		private void OnJackpotTextChanged()
		{
			if (_cabinetView != null && Presenter.JackpotGame != null)
			{
				_cabinetView.SetJackpotText(Presenter.JackpotGame);
			}
		}

		#endregion
	}
}

/// <summary>
/// Holds one feature row's icon and caption. GameLoaderView uses it to find old rows to clear and
/// to fill new ones.
/// </summary>
public class GameLoaderFeatureView : UnityEngine.MonoBehaviour
{
    public UnityEngine.UI.Image Icon;
    public UnityEngine.UI.Text Info;
}
