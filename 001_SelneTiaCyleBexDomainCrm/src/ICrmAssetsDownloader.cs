/*
 * Fetches the asset streams of a downloadable delivery method and resolves a promise with them
 * once done.
 */
using System.Collections.Generic;
using System.IO;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Crm
{
    public interface ICrmAssetsDownloader
    {
        IPromise<ICollection<Stream>> Download(ICrmDownloadableDeliveryMethod crm);
    }
}
