namespace SelneTia.CyleBex.Domains.Crm
{
    using System;
    using System.Collections.Generic;
    using Core.Promises;
    using DataContracts;

    public enum CrmAction
    {
        Primary,
        Secondary,
        Open,
        Click,
        System,
        Unknown,

        /// <summary>
        /// The names the models give the item's own show, click and close, which take the main
        /// flow; every other action is only logged.
        /// </summary>
        ACTION_PRIMARY = Primary,
        Target = Primary,
        None = Primary,
        User = Primary
    }

    /// <summary>
    /// Shown, Clicked and Closed report user interaction for one offer and return promises for the
    /// logging outcome. The action argument distinguishes the primary and secondary button.
    /// </summary>
    public interface ICrmItem
    {
        ICrmDeliveryMethod DeliveryMethod { get; }

        ICrmAssets Assets { get; }

        IPromise Shown(CrmAction action = CrmAction.Primary);

        bool IsShown { get; }

        IPromise Clicked(IDictionary<string, string> data = null, CrmAction action = CrmAction.Primary);

        /// <summary>
        /// The index identifies which element inside the offer was clicked, 0 by default.
        /// </summary>
        IPromise ItemClicked(int index = 0, IDictionary<string, string> data = null, CrmAction action = CrmAction.Primary);

        IPromise Closed(CrmAction action = CrmAction.Primary);

        string OfferId { get; }

        bool IsDefault { get; }

        TimeSpan TimeLeft { get; }
    }
}
