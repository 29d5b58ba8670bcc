/*
 * Declares downloading the assets of a downloadable delivery method, resolving to a collection of
 * streams.
 */
namespace SelneTia.CyleBex.Domains.Crm
{
    using System.Collections.Generic;
    using System.IO;
    using Core.Promises;
    using DataContracts;

    public interface ICrmAssetsDownloader
    {
        IPromise<ICollection<Stream>> Download(ICrmDownloadableDeliveryMethod deliveryMethod);
    }
}
