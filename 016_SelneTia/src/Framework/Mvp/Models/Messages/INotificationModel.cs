/*
 * Declares four notification kinds: jackpot win, jackpot eligibility, jackpot disabled and bonus
 * win. Each has a Show method and a matching event that carries the same argument type, and a
 * bindable enabled flag covers them all.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using System;

namespace SelneTia.Framework.Mvp.Models.Messages
{
	public interface INotificationModel : IModel
	{
		event Action<IWinInfoNotification> JackpotWinNotificationReceived;
		event Action<bool> JackpotEligibilityNotificationReceived;
		event Action<IGameConfiguration> JackpotDisabledNotificationReceived;
		event Action<IRewardBonusWinInfo> BonusWinNotificationReceived;

		BindableProperty<bool> IsEnabled { get; }

		void Enable();

		void Disable();

		void ShowJackpotWinNotification(IWinInfoNotification winInfoNotification);
	    
	    void ShowJackpotEligibilityNotification(bool value);

	    void ShowJackpotDisabledNotification(IGameConfiguration value);

	    void ShowBonusWinNotification(IRewardBonusWinInfo value);
	}
}
