/*
 * Runs a swipeable list of game info pages that share one 3D cabinet, drawn by a camera prefab
 * into a single RenderTexture. Loading is chained: the textures are made first, then the camera
 * prefab loads, then the cabinet graphics load into it. The loaded flag lets FinalizeInit
 * configure the first page once the camera is in. On each page change the live texture is copied
 * into a still Texture2D: the page being filled gets the live cabinet and the outgoing current
 * page gets the frozen image. Jackpot audio is chosen per settled page from a predicate list and
 * is keyed by game id. Destroy releases both textures and forces a collection.
 */
using System;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters.GameInfo;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.Utility;
using SelneTia.JalraTo.Render;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using SelneTia.JalraTo.Audio;

namespace SelneTia.JalraTo.Mvp.Views.GameInfo
{
	[RequireComponent(typeof (ScrollRect))]
	public class GameInfoScrollerView : 
		ScrollerView<GameInfoScrollerPresenter, IGameTile, GameCategory, JalraTo.Views.GameInfoView>,
		StateMachine.IExitStateHandler
	{
		/// <summary>
		/// Volume scale for the Lightning Link clip.
		/// </summary>
		private bool _isPlayingJackpotSfx;
		private const float LIGHTNING_LINK_SFX_VOLUME = 0.3f;
		private JackpotAudioInfo _currentJackpotAudio;
		private const float AUDIO_FADE_OUT_DURATION = 0.1f;
		private const float AUDIO_FADE_IN_DURATION = 0.35f;
		private const string CameraPrefabPath = "ui/RenderToTexture";
		private const float renderTextureAspectRatio = 0.78f;

		private RenderToTextureComponent _renderComponent;
		private RenderTexture _renderTexture;
		private Texture2D _stillTexture;
		private CabinetView _cabinetView;
		private ScrollerView<GameInfoScrollerPresenter, IGameTile, GameCategory, JalraTo.Views.GameInfoView> _scrollerViewImplementation;

		/// <summary>
		/// Set true in the camera-prefab load callback; FinalizeInit listens to it to configure the
		/// first view.
		/// </summary>
		private readonly MutableBindableProperty<bool> _onCabinetViewLoaded = new MutableBindableProperty<bool>(false);
		private CabinetConfiguratorLoader _cabinetConfiguratorLoader;

		/// <summary>
		/// Checked in order and the first match wins, so more specific entries must come earlier.
		/// </summary>
		private readonly JackpotAudioInfo[] _jackpotAudioPredicates =
		{
			new JackpotAudioInfo(jackpotInfo => jackpotInfo.HasJackpotLinksOfType(LinkType.LightningLink),
				"audio/Lighting Link", LIGHTNING_LINK_SFX_VOLUME)
		};

		public GameInfoScrollerView()
		{
			_cabinetConfiguratorLoader = new CabinetConfiguratorLoader();
		}

		private CabinetView CabinetView
		{
			// Looked up only once RenderedObject exists, then cached; stays null while the cabinet
			// graphics are still loading.
			get
			{
				if (_cabinetView == null && _renderComponent.RenderedObject != null)
				{
					_cabinetView = _renderComponent.RenderedObject.GetComponent<CabinetView>();
				}

				return _cabinetView;
			}
		}

		protected override string SubViewPrefabTag { get { return "GameInfo"; } }

		protected override void OnDestroy()
		{
			DestroyCabinetView();
			base.OnDestroy();
		}

		protected override void InitView()
		{
			base.InitView();
			LoadCabinetView();
		}

		protected override void Subscribe()
		{
			base.Subscribe();
			Presenter.OnJackpotInfoChanged += UpdateJackpotAudio;
			Presenter.Initialized += PlayViewOpenedSound;
		}

		protected override void ApplyDataToSubView_Internal(IGameTile sourceData, JalraTo.Views.GameInfoView view,
			SubViewPosition viewPosition)
		{
			// When a different page is being filled, the current page gives up the cabinet, since
			// only one page can drive it.
			if (CurrentView != view)
			{
				CurrentView.RemoveCabinetControl();
			}

			// Taken before the cabinet is re-initialised with the new data, so the still holds the
			// previous game's cabinet image.
			CaptureRenderTextureToStill();
			
			base.ApplyDataToSubView_Internal(sourceData, view, viewPosition);

			view.SetCabinetAndRenderTexture(CabinetView, _renderTexture);
			
			if (CabinetView != null)
				CabinetView.InitCabinet(Presenter, sourceData, view.UpdateJackpot);

			// The outgoing page gets the frozen still, while the live RenderTexture goes to the
			// page just filled.
			if (CurrentView != view)
			{
				CurrentView.SetCabinetTexture(_stillTexture);
			}
		}

		private void PlayViewOpenedSound(GameCategory gameCategory)
		{
			// Unsubscribes itself so the open sound plays only on the first Initialized event.
			Presenter.Initialized -= PlayViewOpenedSound;
			PlayClip("audio/Game Info Message Pop Up");
		}

		public override void OnExitState()
		{
			base.OnExitState();
			StopCurrentJackpotAudio();
		}

		#region INITIALIZATION

		protected override void FinalizeInit()
		{
			_onCabinetViewLoaded.AddListenerAndCallIt(OnCabinetViewInitialised);
		}

		private void OnCabinetViewInitialised(bool isLoaded)
		{
			// The listener also receives false, for example while the camera prefab is still
			// loading; configuring is skipped until the flag turns true.
			if (!isLoaded) return;

			// Once the view has loaded we can configure the components based on the 
			// position of the game in the Ordered list (eg start, middle, end etc).
			ConfigureInitialView();
		}

		protected override bool IsSourceDataValid(IGameTile sourceData)
		{
			// Tiles without a Game are rejected, because cabinet setup and jackpot lookup depend
			// on it.
			return base.IsSourceDataValid(sourceData) && sourceData.Game != null;
		}
		
		#endregion INITIALIZATION

		protected override void OnViewFinishedUpdating(IScrollerSubView<IGameTile> view)
		{
			base.OnViewFinishedUpdating(view);
			// Audio is updated only after a page settles, not during the swipe.
			UpdateJackpotAudio(Presenter.GetJackpotForGame(view.Data));
		}

		protected override string SwipeSoundClip
		{
			get { return "audio/Swipe Between Game Info Pop Ups"; }
		}

		private void UpdateJackpotAudio(IJackpotGameDecorator jackpotGame)
		{
			JackpotAudioInfo newJackpotAudioItem = null;

			// A null game matches no entry, so any playing jackpot audio is stopped.
			if (jackpotGame != null)
			{
				for (int i = 0; i < _jackpotAudioPredicates.Length; i++)
				{
					if (_jackpotAudioPredicates[i].Predicate(jackpotGame))
					{
						newJackpotAudioItem = _jackpotAudioPredicates[i];
						break;
					}
				}
			}
			
			// != on this class compares references, because Equals is overridden but the operator
			// is not. The same entry on a new game also restarts: swiping from Lightning Link game
			// 12 to Lightning Link game 15 gives 12 ≠ 15, so the clip for 12 stops and one for 15
			// starts.
			if (_currentJackpotAudio != newJackpotAudioItem || (_currentJackpotAudio != null && _currentJackpotAudio.ActiveGameId != jackpotGame.GameId))
			{
				if(_currentJackpotAudio != null)
					StopCurrentJackpotAudio();

				if (newJackpotAudioItem != null)
				{
					newJackpotAudioItem.SetActiveGameId(jackpotGame.GameId);
					StartJackpotAudio(newJackpotAudioItem);
				}
			}
		}

		private void StartJackpotAudio(JackpotAudioInfo jackpotAudioInfo)
		{
			_currentJackpotAudio = jackpotAudioInfo;
			// The active game id goes with the clip so StopClip can target this game's instance.
			PlayClip(jackpotAudioInfo.AudioClipName, AUDIO_FADE_IN_DURATION, jackpotAudioInfo.Loops, AudioGroups.Sounds,
				jackpotAudioInfo.Volume, jackpotAudioInfo.ActiveGameId);
		}

		private void StopCurrentJackpotAudio()
		{
			if (_currentJackpotAudio != null)
			{
				// StopClip must run before ClearActiveGame, which resets ActiveGameId to 0 and
				// would lose the id the clip was started with.
				StopClip(_currentJackpotAudio.AudioClipName, AUDIO_FADE_OUT_DURATION, _currentJackpotAudio.ActiveGameId);
				_currentJackpotAudio.ClearActiveGame();
				_currentJackpotAudio = null;
			}
		}

		#region CABINET RENDERING

		private void LoadCabinetView()
		{
			CreateCabinetUITextures();
			LoadCabinetCameraComponent(CameraPrefabPath);
		}

		private void LoadCabinetCameraComponent(string path)
		{
			// Instantiates the camera prefab at the origin, and only if it has a
			// RenderToTextureComponent does it go on to load the cabinet graphics.
			Presenter.LoadAsset<Object>(path, false, true)
				.Then(this.Lambda<Object>(asset =>
				{
					GameObject renderObject = Instantiator.Instantiate(asset, Vector3.zero, Quaternion.identity) as GameObject;
					_renderComponent = renderObject.GetComponent<RenderToTextureComponent>();
					// Set before the component check, so the first view is configured even when
					// the component is missing and no cabinet loads.
					_onCabinetViewLoaded.Value = true;
					if (_renderComponent != null)
					{
						LoadCabinetGraphics();
					}
					else
					{
						Log.Error(this, "Missing RenderToTextureComponent in Camera Component prefab");
					}
				}))
				.Fail(this.Lambda<Exception>(error => { Log.Error(this, "Problem while loading Cabinet Camera Component prefab"); }));
		}

		private void LoadCabinetGraphics()
		{
			// Needs _renderComponent and _renderTexture to exist already; the load order in
			// LoadCabinetView and the camera callback ensures that.
			_cabinetConfiguratorLoader.Load(AssetModel)
				.Then(this.Lambda<Object>(asset =>
				{
					GameObject cabinet = Instantiator.Instantiate(asset) as GameObject;
					_renderComponent.RenderedObject = cabinet;
					_renderComponent.SetTextureTarget(_renderTexture);
					_renderComponent.EnableRendering();
				}))
				.Fail(this.Lambda<Exception>(error => { Log.Error(this, error.Message); }));
		}

		private void CreateCabinetUITextures()
		{
			// Width is screen height times 0.78, truncated: at height 1080, 842.4 becomes 842. The
			// RenderTexture has a 24-bit depth buffer; the still has the same size with no
			// mipmaps, so the full-rect ReadPixels fits.
			_renderTexture = new RenderTexture((int) (Screen.height * renderTextureAspectRatio), Screen.height, 24);
			_stillTexture = new Texture2D((int) (Screen.height * renderTextureAspectRatio), Screen.height,
				TextureFormat.ARGB32, false);
		}

		private void CaptureRenderTextureToStill()
		{
			// ReadPixels reads from the active RenderTexture, so the cabinet texture is made
			// active for the copy and reset to null after.
			RenderTexture.active = _renderTexture;
			_stillTexture.ReadPixels(new Rect(0, 0, _renderTexture.width, _renderTexture.height), 0, 0);
			// Apply uploads the copied pixels so the still can be drawn.
			_stillTexture.Apply();
			RenderTexture.active = null;
		}

		private void DestroyCabinetView()
		{
			if (_renderComponent != null)
			{
				// The texture is unloaded from the render component before both are destroyed.
				_renderComponent.UnloadTargetTexture(_renderTexture);
				Destroy(_renderComponent.gameObject);
			}

			bool shouldCallGarbageCollection = false;
			if (_stillTexture != null)
			{
				DestroyImmediate(_stillTexture);
				_stillTexture = null;
				shouldCallGarbageCollection = true;
			}
			
			if (_renderTexture != null)
			{
				DestroyImmediate(_renderTexture);
				_renderTexture = null;
				shouldCallGarbageCollection = true;
			}

			// Forces a collection only when a texture was actually freed.
			if (shouldCallGarbageCollection)
			{
				GC.Collect();
			}
		}

		#endregion CABINET RENDERING

		#region JACKPOT_AUDIO_INFO

		/// <summary>
		/// Describes one jackpot audio rule: the predicate picks games, and the clip, volume and
		/// loop flag set how it plays. It also tracks which game the clip is playing for.
		/// </summary>
		private class JackpotAudioInfo
		{
			public readonly Func<IJackpotGameDecorator, bool> Predicate;
			public readonly string AudioClipName;
			public readonly float Volume;
			public readonly bool Loops;
			private int? _activeGameId;
			
			public JackpotAudioInfo(Func<IJackpotGameDecorator, bool> predicate, string audioClipName, float volume = 1f, bool loops = false)
			{
				Predicate = predicate;
				AudioClipName = audioClipName;
				Volume = volume;
				Loops = loops;
			}

			public int ActiveGameId
			{
				// Returns 0 when no game is active.
				get { return _activeGameId.HasValue ? _activeGameId.Value : 0; }
			}

			public void SetActiveGameId(int? jackpotGameId)
			{
				_activeGameId = jackpotGameId;
			}

			public void ClearActiveGame()
			{
				_activeGameId = null;
			}

			public override int GetHashCode()
			{
				return AudioClipName.GetHashCode();
			}
			
			/// <summary>
			/// Two entries count as equal when their clip names hash the same.
			/// </summary>
			public override bool Equals(object obj)
			{
				return obj is JackpotAudioInfo && obj.GetHashCode() == GetHashCode();
			}
		}
		#endregion JACKPOT_AUDIO_INFO
	}
}
