/*
 * Base view for a jackpot ticker. Init passes the game to the presenter, has the subclass
 * instantiate the jackpot object, and then picks an IJackpotHandler. The handler is chosen first
 * from the game's link type, then from the topper, and otherwise from the jackpot template types.
 * The handler writes ticker text back through UpdateTextFunction and reads the current bet, which
 * this view keeps updated from the presenter. Visibility is toggled through SetActive, which also
 * switches any SpriteBatcherHelper children and adds or removes the JackpotTextChanged listener on
 * the presenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Jackpots;
using SelneTia.JalraTo.Core.Extensions.Framework;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;
using SelneTia.JalraTo.Render;
using SelneTia.JalraTo.Views;
using DG.Tweening;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
	[RequireComponent(typeof(JackpotTickerPresenter))]
	public abstract class AbstractJackpotTickerView<TPresenter> : ViewBehaviour<TPresenter> where TPresenter : JackpotTickerPresenter
	{
		protected JackpotTickerTargetType _jackpotTickerTargetType;

		public Action JackpotTextChanged;
		protected GameObject JackpotPrefab;
		protected IJackpotHandler<TextMeshProUGUI> JackpotHandler;
		protected GameObject _jackpotObject;

		public abstract bool IsReady();
		protected abstract void InstantiateJackpot();

		#region SpriteBatcher

		/// <summary>
		/// Caches, for each GameObject, the SpriteBatcherHelper components found among its
		/// children, including inactive ones.
		/// </summary>
		private Dictionary<GameObject, SpriteBatcherHelper[]> _spriteBatchers = new Dictionary<GameObject, SpriteBatcherHelper[]>();

		#endregion

		protected virtual void Start()
		{
		}

		/// <summary>
		/// Calls OnEnable and OnDisable directly rather than changing Behaviour.enabled. It only
		/// adds or removes the value listener, then passes the flag to the presenter.
		/// </summary>
		public void SetJackpotEnable(bool value)
		{
			if (value)
			{
				OnEnable();
			}
			else
			{
				OnDisable();
			}
			Presenter.SetJackpotEnable(value);
		}

		protected virtual void OnEnable()
		{
			Presenter.JackpotValueChanged.AddListener(JackpotTextChanged);
		}
		
		protected virtual void OnDisable()
		{
			Presenter.JackpotValueChanged.RemoveListener(JackpotTextChanged);
		}

		/// <summary>
		/// On the first call for obj, it scans obj, caches the helpers and activates each one. On
		/// later calls it scans again, merges the new results into the cache with Union so that no
		/// helper is stored twice, and activates every helper found in the new scan. For example,
		/// if [A,B] is cached and the new scan finds [A,B,C], the cache becomes [A,B,C] and
		/// Activate runs on A, B and C.
		/// </summary>
		public void UpdateBatchers(GameObject obj)
		{
			SpriteBatcherHelper[] spriteBatchers; // Get current spriteBatchers
			SpriteBatcherHelper[] toActive = null;
			if (!_spriteBatchers.TryGetValue(obj, out spriteBatchers))
			{
				spriteBatchers = obj.GetComponentsInChildren<SpriteBatcherHelper>(true);
				_spriteBatchers.Add(obj, spriteBatchers);
				toActive = spriteBatchers;
			}
			else
			{
				// Add some new batches if it exist (Jackpot Handler?) :)
				SpriteBatcherHelper[] newSpriteBatchers = obj.GetComponentsInChildren<SpriteBatcherHelper>(true);
				if (newSpriteBatchers != null && newSpriteBatchers.Length > 0)
				{
					_spriteBatchers[obj] = spriteBatchers.Union(newSpriteBatchers).ToArray();
					toActive = newSpriteBatchers;
				}
			}
			if (toActive != null)
			{
				foreach (var spriteBatch in toActive)
				{
					spriteBatch.Activate();
				}
			}
		}

		private SpriteBatcherHelper[] GetSpriteBatchers(GameObject obj)
		{
			SpriteBatcherHelper[] spriteBatchers;
			// A cache miss fills the cache through UpdateBatchers, which also activates the
			// helpers, and then reads the entry again.
			if (!_spriteBatchers.TryGetValue(obj, out spriteBatchers))
			{
				UpdateBatchers(obj);
				_spriteBatchers.TryGetValue(obj, out spriteBatchers);
			}
			return spriteBatchers;
		}

		protected void SetActive(GameObject obj, bool value)
		{
			// SpriteHelpers
			SpriteBatcherHelper[] spriteBatchers = GetSpriteBatchers(obj);
			if (spriteBatchers != null)
			{
				foreach (var spriteBatch in spriteBatchers)
				{
					// Sets each cached helper's UpdateVisibility and active state to value before
					// obj itself is toggled.
					spriteBatch.UpdateVisibility = value;
					spriteBatch.gameObject.SetActive(value);
				}
			}

			// GameObject
			if (obj.activeSelf != value)
			{
				obj.SetActive(value);

				if (value)
				{
					Presenter.JackpotValueChanged.AddListener(JackpotTextChanged);
				}
				else
				{
					Presenter.JackpotValueChanged.RemoveListener(JackpotTextChanged);
				}
			}
		}

		protected virtual void EnabledGfx(bool value)
		{
			if (_jackpotObject != null)
			{
				SetActive(_jackpotObject.gameObject, value);
			}
			else
			{
				Log.Warn(this, "No JackpotObject to toggle!");
			}
		}

		public void SetEnabled(bool value)
		{
			// Does nothing when the requested value equals the current enabled flag. Setting
			// enabled makes Unity call OnEnable or OnDisable, which adds or removes the value
			// listener.
			if (value != enabled)
			{
				EnabledGfx(value);
				enabled = value;
			}
		}

		private bool NeedASpecialHandler(GameTopper gameTopper)
		{
			// The topper set here must match the cases in CreateJackpotHandlerByTopper so that
			// toppers sent there get the linked handler.
			switch (gameTopper)
			{
				case GameTopper.Release27:
				case GameTopper.Release28:
				case GameTopper.Release29:
				case GameTopper.Release30:
				case GameTopper.Release31:
				case GameTopper.Release33:
				case GameTopper.Release35:
					return true;
				default:
					return false;
			}
		}

		private AbstractJackpotHandler<TextMeshProUGUI> CreateJackpotHandlerByTopper(GameTopper gameTopper)
		{
			switch (gameTopper)
			{
				case GameTopper.Release27:
				case GameTopper.Release28:
				case GameTopper.Release29:
				case GameTopper.Release30:
				case GameTopper.Release31:
				case GameTopper.Release33:
				case GameTopper.Release35:
					return new LinkedJackpotHandler<TextMeshProUGUI>();
				default:
					return new WapJackpotHandler<TextMeshProUGUI>();
			}
		}

		/// <summary>
		/// The order of checks decides the handler: linked games by link type first, then special
		/// toppers, then Single, Sap and Wap templates, and finally None. For example, a game that
		/// is not linked, has topper Release28 and has Single jackpots gets a LinkedJackpotHandler.
		/// </summary>
		protected virtual void CreateJackpotHandler(GameTopper gameTopper)
		{
			if (Presenter.JackpotGame.IsLinked)
			{
				var linkType = Presenter.JackpotGame.GetLinkType();
				switch (linkType)
				{
					case LinkType.Link:
						JackpotHandler = new LinkedJackpotHandler<TextMeshProUGUI>();
						break;
					case LinkType.Cash:
						JackpotHandler = new LinkedJackpotHandler<TextMeshProUGUI>();
						break;
					case LinkType.FastCash:
						JackpotHandler = new FastCashLinkedJackpotHandler<TextMeshProUGUI>();
						break;
					case LinkType.CashmanCraze:
						JackpotHandler = new CashmanCrazeLinkedJackpotHandler<TextMeshProUGUI>();
						break;
					case LinkType.CashmanFever:
						JackpotHandler = new CashmanFeverLinkedJackpotHandler<TextMeshProUGUI>();
						break;
					case LinkType.Hotbooms:
						JackpotHandler = new LinkedJackpotHandler<TextMeshProUGUI>();
						break;
					case LinkType.Lightning:
						JackpotHandler = new LinkedJackpotHandler<TextMeshProUGUI>();
						break;
					case LinkType.SnappedLightning:
						JackpotHandler = new LinkedJackpotHandler<TextMeshProUGUI>();
						break;
					case LinkType.LightningLink:
						JackpotHandler = new LightingLinkJackpotHandler<TextMeshProUGUI>();
						break;
					default:
						JackpotHandler = new LinkedJackpotHandler<TextMeshProUGUI>();
						break;
				}
			}
			else if (NeedASpecialHandler(gameTopper))
			{
				JackpotHandler = CreateJackpotHandlerByTopper(gameTopper);
			}
			else if (Presenter.JackpotGame.HasJackpotsOfType(JackpotTemplateType.Single))
			{
				JackpotHandler = new SingleJackpotHandler<TextMeshProUGUI>();
			}
			else if (Presenter.JackpotGame.HasJackpotsOfType(JackpotTemplateType.Sap))
			{
				JackpotHandler = new SapJackpotHandler<TextMeshProUGUI>();
			}
			else if (Presenter.JackpotGame.HasJackpotsOfType(JackpotTemplateType.Wap))
			{
				JackpotHandler = new WapJackpotHandler<TextMeshProUGUI>();
			}
			else
			{
				JackpotHandler = new NoneJackpotHandler<TextMeshProUGUI>();
			}

			// The bet listener is attached before SetJackpotText. SetJackpotText can read
			// CurrentBet, whose getter in AbstractJackpotHandler throws while the bet is still 0.
			Presenter.CurrentBet.AddListenerAndCallIt(OnCurrentBetChanged);

			JackpotHandler.UpdateTextFunction = UpdateTextFunction;
			// Assigning a different object resets the handler's cached component reference and
			// cabinet texture.
			JackpotHandler.TicketGameObject = _jackpotObject;
			JackpotHandler.SetJackpotText(Presenter.JackpotGame);
		}

		private void OnCurrentBetChanged(long currentBet)
		{
			JackpotHandler.CurrentBet = currentBet;
		}

		// This method is used by the handlers.
		// Use it to change the embed textmesh
		private void UpdateTextFunction(TextMeshProUGUI component, string msgText)
		{
			// Text is skipped while this view is disabled and when it already matches, so
			// unchanged values cause no TextMeshPro update.
			if (enabled && component.text != msgText)
			{
				component.text = msgText;
			}
		}

		/// <summary>
		/// The order matters here. The presenter needs the game before InstantiateJackpot runs and
		/// before CreateJackpotHandler reads Presenter.JackpotGame and _jackpotObject.
		/// </summary>
		public void Init
		(
			GameObject prefab,
			IGameConfiguration game,
			GameTopper gameTopper,
			JackpotTickerTargetType jackpotTickerTargetType
		)
		{
			JackpotPrefab = prefab;
			_jackpotTickerTargetType = jackpotTickerTargetType;
			Presenter.InitWithGame(game);
			InstantiateJackpot();
			CreateJackpotHandler(gameTopper);
		}
	}
}
