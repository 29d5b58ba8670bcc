/*
 * Callback component for trade animation triggers; its behaviour comes from the generic base.
 */
using SelneTia.JalraTo.Mvp.Views.Animations;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Animations
{
	public sealed class TradeAnimationEventSystemCallback : AbstractAnimationEventSystemCallback<TradeAnimationTrigger>
	{
	}
}
