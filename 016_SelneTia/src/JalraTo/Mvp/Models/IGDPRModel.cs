/*
 * Requests and reviews user consent through promises; the optional popup delegate takes a string
 * and returns a promise.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models
{
    public interface IGDPRModel : IModel
    {
        IPromise RequestConsent(Func<string, IPromise> popupDelegate = null);

        bool CanReviewConsent { get; }
        IPromise ReviewConsent();
    }
}
