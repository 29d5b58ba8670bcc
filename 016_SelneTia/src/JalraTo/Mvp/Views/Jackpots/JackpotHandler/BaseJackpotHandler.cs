/*
 * Base for jackpot ticker handlers that write tier values and names into text components of one
 * type. Writing goes through the caller-supplied UpdateTextFunction delegate, so the handler needs
 * no knowledge of the component's API; with no delegate set, nothing is written. Swapping the
 * ticket GameObject clears the cached components reference and texture. Subclasses supply
 * SetJackpotText and may react to texture changes.
 */
namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
	using Framework.Mvp.Models.Jackpots;
	using UnityEngine;

	public abstract class BaseJackpotHandler<TextComponentType> : IJackpotHandler where TextComponentType : Component
	{
		public System.Action<TextComponentType, string> UpdateTextFunction;

		protected JalraTo.Views.ComponentsReference _componentReference;
		protected GameObject _ticketGameObject;
		protected Texture _cabinetTexture;

		public JalraTo.Views.ComponentsReference ComponentReference
		{
			get
			{
				if (_componentReference == null)
				{
					_componentReference = _ticketGameObject.GetComponent<JalraTo.Views.ComponentsReference>();
				}

				return _componentReference;
			}
		}

		public GameObject TicketGameObject
		{
			set
			{
				// Assigning a different object first runs the reset, which also nulls the cached
				// texture without calling OnTextureChanged; then the new object is stored.
				if (_ticketGameObject != value)
				{
					OnResetComponentReference();
				}

				_ticketGameObject = value;
			}
		}

		public Texture CabinetTexture
		{
			get
			{
				return _cabinetTexture;
			}
			set
			{
				if (value != _cabinetTexture)
				{
					_cabinetTexture = value;
					OnTextureChanged();
				}
			}
		}

		protected virtual void OnTextureChanged()
		{
		}

		protected virtual void OnResetComponentReference()
		{
			_cabinetTexture = null;
			_componentReference = null;
			_ticketGameObject = null;
		}

		protected void SetTierValue(TextComponentType component, IJackpotTierDecorator jackpotTierDecorator)
		{
			if (jackpotTierDecorator != null && jackpotTierDecorator.HasValidStatus && component != null)
			{
				// Formatted with group separators and no decimals, e.g. 1234567 becomes
				// "1,234,567" under an en-US culture; skipped while the tier status is not valid.
				SetText(component, jackpotTierDecorator.TopupTickerValue.ToString("n0"));
			}
		}

		protected void SetTierLabel(TextComponentType component, IJackpotTierDecorator jackpotTierDecorator)
		{
			if (jackpotTierDecorator != null && component != null)
			{
				SetText(component, jackpotTierDecorator.TickerName);
			}
		}

		public abstract void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator);

		protected void SetText(TextComponentType component, string text)
		{
			if (UpdateTextFunction != null && component != null)
			{
				UpdateTextFunction(component, text);
			}
		}
	}
}
