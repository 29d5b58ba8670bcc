using System.IO;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.JalraTo.Mvp.Models
{
    /// <summary>
    /// Downloads files for the game package models through the CoreTech downloader under the
    /// locator.
    /// </summary>
    public class DownloaderModel : Model
    {
        public DownloaderModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {
        }

        /// <summary>
        /// Streams the url into a new file at localPath (an existing file is overwritten); the
        /// download handler owns the file and closes it when the request is disposed.
        /// </summary>
        public IPromise<IDownload> DownloadStreamingOpen(string url, string localPath)
        {
            var output = new DownloadHandlerStream(File.Create(localPath));

            return Locator.GetCoreTechComponent<DownloaderComponent>().Download(url, output);
        }
    }
}
