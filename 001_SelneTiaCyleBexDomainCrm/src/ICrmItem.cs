/*
 * Exposes one offer to presentation code: its delivery method, assets and offer ID, plus
 * promise-returning reports of it being shown, clicked or closed.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Crm
{
    public interface ICrmItem
    {
        ICrmDeliveryMethod DeliveryMethod { get; }
        ICrmAssets Assets { get; }

        IPromise Shown();
        bool IsShown { get; }

        IPromise Clicked(IDictionary<string,string> data = null);
        IPromise ItemClicked(int index = 0, IDictionary<string,string> data = null);

        IPromise Closed();

        string OfferId { get;  }
    }
}
