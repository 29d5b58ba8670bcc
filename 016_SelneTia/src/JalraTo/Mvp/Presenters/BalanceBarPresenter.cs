/*
 * Binds the wallet's display balance to the view, opens the shop through the ShopEntry gate with
 * the ToShop trigger, and switches the wallet's balance-animating flag on or off. Each model is
 * fetched from Locator on every access.
 */
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.StateMachine;
using SelneTia.JalraTo.Mvp.Models.Wallet;

namespace SelneTia.JalraTo.Mvp.Presenters
{
	public class BalanceBarPresenter : PresenterBehaviour
	{
		private ICashmanWalletModel WalletModel { get{ return Locator.Get<ICashmanWalletModel>(); }}
        private GameModel GameModel { get { return Locator.Get<GameModel>(); } }

		public BindableProperty<long> DisplayBalance
		{
			get
			{
				return WalletModel.DisplayBalance;
			}
		}

		public void OpenShop()
		{
			EnterGate (StateMachineEvents.Triggers.ShopEntry, StateMachineEvents.Triggers.ToShop, null);
		}

		public void StartAnimating()
		{
			WalletModel.SetBalanceAnimating(true);
		}

		public void StopAnimating()
		{
			WalletModel.SetBalanceAnimating(false);
		}
	}
}
