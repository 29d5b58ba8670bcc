/*
 * Opens the shop only when the player cannot afford the current bet. It compares the total bet of
 * the current bet configuration with the server balance. It then either completes at once or falls
 * through to the inherited gate navigation from ShopEntry to ToShop.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Lobby;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Wallet;
using SelneTia.JalraTo.Utilities;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Errors;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Game
{
    public class OpenShopIfBalanceInsufficientAction : NavigateToGateAction, ILocatorDependentAction
    {
        public OpenShopIfBalanceInsufficientAction() : base(StateMachineEvents.Triggers.ShopEntry,
            StateMachineEvents.Triggers.ToShop, ActionsPriorities.OpenShopWhenInsufficientBalance)
        {
        }

        public IModelLocator Locator { protected get; set; }

        public override void InternalExecute()
        {
            var cashmanWalletModel = this.Locator.Get<ICashmanWalletModel>();
            var gameModel = this.Locator.Get<ICashmanGameModel>();

            var totalBet = gameModel.CurrentBetConfiguration.TotalBet;
            // Equality counts as affordable: a bet of 50 with a balance of 50 completes without
            // navigating, while a bet of 60 with a balance of 50 opens the shop.
            if (totalBet <= cashmanWalletModel.ServerBalance.Value)
            {
                Complete();
                return;
            }

            // Completion is left to the base gate navigation.
            base.InternalExecute();
        }
    }
}
