/*
 * Shared base for jackpot ticker handlers, generic over the text component they write to. A view
 * sets UpdateTextFunction, CurrentBet and TicketGameObject, then calls the subclass's
 * SetJackpotText. That call uses SetTierValue and SetTierLabel, which send formatted text back
 * through UpdateTextFunction. ComponentsReference and the animation interpolator are looked up
 * lazily on the ticket object and cached. Assigning a different ticket object clears those caches
 * through OnResetComponentReference. SwapJackpot advances the interpolator's trigger when one
 * exists.
 */
using System;
using System.Linq;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.JalraTo.Core.Extensions.Framework;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Views;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public abstract class AbstractJackpotHandler<TextComponentType> : IJackpotHandler<TextComponentType>
		where TextComponentType : Component
	{
		#region members

		/// <summary>
		/// Zero means no bet has been set yet, and the CurrentBet getter rejects it.
		/// </summary>
		private long _currentBet = 0u;
		protected bool _labelsProcessed = false;
		protected ComponentsReference _componentReference;
		protected GameObject _ticketGameObject;
		protected Texture _cabinetTexture;
		private AnimatioInterpolatorCollectorComponent _animatioInterpolatorComponent;
		private static readonly int AnimationInterpolatorId = Animator.StringToHash("AnimationInterpolator");
		#endregion

		#region properties

		public Action<TextComponentType, string> UpdateTextFunction { get; set; }

		/// <summary>
		/// Throws ArgumentException while the bet is 0, so a tier value read before the view sets
		/// the bet fails loudly instead of interpolating against zero.
		/// </summary>
		public long CurrentBet
		{
			get
			{
				if (_currentBet == 0)
				{
					throw new ArgumentException(
						$"{GetType().FullName.Split('.').Last()}::CurrentbetBet_get _currentBet value hasn't been set yet!");
				}
				return _currentBet;
			}
			set { _currentBet = value; }
		}

		public ComponentsReference ComponentReference
		{
			get
			{
				if (_componentReference == null)
				{
					// Assumes a ticket object has been assigned. The lookup runs again on each
					// access until a component is found.
					_componentReference = _ticketGameObject.GetComponent<ComponentsReference>();
				}

				return _componentReference;
			}
		}

		public GameObject TicketGameObject
		{
			set
			{
				// Changing the object resets the cached texture and component reference. The reset
				// also nulls _ticketGameObject, so the assignment after it must stay last.
				if (_ticketGameObject != value)
				{
					OnResetComponentReference();
				}

				_ticketGameObject = value;
			}

		}

		public Texture CabinetTexture
		{
			get { return _cabinetTexture; }
			set
			{
				// OnTextureChanged runs only when the texture actually changes, so setting the
				// same texture again does nothing.
				if (value != _cabinetTexture)
				{
					_cabinetTexture = value;
					OnTextureChanged();
				}
			}
		}
		private AnimatioInterpolatorCollectorComponent AnimatioInterpolatorComponent
		{
			get
			{
				// The lookup is retried until it finds a component. It returns null when the
				// ticket has no ComponentsReference.
				if (_animatioInterpolatorComponent == null && ComponentReference != null)
				{
					_animatioInterpolatorComponent = ComponentReference.Get<AnimatioInterpolatorCollectorComponent>(AnimationInterpolatorId);
				}
				return _animatioInterpolatorComponent;
			}
		}

		#endregion

		#region public

		public abstract void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator, bool forceUpdate = false);

		#endregion

		#region protected


		protected virtual void OnTextureChanged()
		{
		}

		protected virtual void OnResetComponentReference()
		{
			_cabinetTexture = null;
			_componentReference = null;
			_ticketGameObject = null;
		}

		protected void SetTierValue(TextComponentType component, IJackpotTierDecorator jackpotTierDecorator, int gameId, bool forceUpdate = false)
		{
			// Nothing is written for a missing tier, a tier without a valid status, a null
			// component or an object inactive in the hierarchy.
			bool canUpdate = jackpotTierDecorator != null && jackpotTierDecorator.Tier.HasValidStatus && component != null && component.gameObject.activeInHierarchy;

			if (!canUpdate)
				return;

			// With forceUpdate, the text is first set to "0" and then immediately to the real
			// value.
			if (forceUpdate)
			{
				SetText(component, "0");
			}

			long tickerValue = GetTickerValue(jackpotTierDecorator, gameId);
			// Formats with "n0", for example 2500000 becomes "2,500,000" under a culture that uses
			// commas.
			SetText(component, tickerValue.ToString("n0"));
		}

		private long GetTickerValue(IJackpotTierDecorator jackpotTierDecorator, int gameId)
		{
			// Reads CurrentBet, so this throws if the bet has not been set yet.
			return jackpotTierDecorator.GetInterpolatedTickerValue(gameId, CurrentBet);
		}

		protected void SetTierLabel(TextComponentType component, IJackpotTierDecorator jackpotTierDecorator)
		{
			// Unlike SetTierValue, a label is written without checking the tier's status.
			bool canUpdace = jackpotTierDecorator != null && component != null && component.gameObject.activeInHierarchy;

			if (!canUpdace)
				return;

			SetText(component, jackpotTierDecorator.Name);
		}

		protected void SetText(TextComponentType component, string text)
		{
			// Text is dropped while no update function is assigned or when the component is null.
			if (UpdateTextFunction != null && component != null)
			{
				UpdateTextFunction(component,text);
			}
		}

		#endregion

		#region Animation interpolation

		/// <summary>
		/// Does nothing when the ticket has no animation interpolator.
		/// </summary>
		public void SwapJackpot()
		{
			if (AnimatioInterpolatorComponent != null)
			{
				AnimatioInterpolatorComponent.SetNextTrigget();
			}
		}

		#endregion
	}
}
