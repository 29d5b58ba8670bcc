namespace SelneTia.JalraTo.Mvp.Models.Assets.Downloader
{
    using SelneTia.CyleBex.Core.Promises;
    using UnityEngine;

    /// <summary>
    /// Facade that picks a concrete downloader from the url scheme on each Download call and
    /// forwards the status and result properties to it.
    /// </summary>
    public class FileDownloader : IFileDownloader
    {

        /// <summary>
        /// Replaced on every Download call, so the properties always describe the most recent
        /// request.
        /// </summary>
        private IFileDownloader _downloader = null;

        public FileDownloader()
        { }

        /// <summary>
        /// Check on the download status
        /// </summary>
        public bool IsDone
        {
            get
            {
                // False before any Download call, since no inner downloader exists yet.
                return _downloader != null && _downloader.IsDone;
            }
        }

        /// <summary>
        /// Progress of the download (between 0-1)
        /// </summary>
        public float Progress
        {
            get
            {
                if (_downloader != null)
                {
                    return _downloader.Progress;
                }
                return 0;
            }
        }

        /// <summary>
        /// The result of the download if it was a text file
        /// </summary>
        public string Text
        {
            get
            {
                if (_downloader != null)
                {
                    return _downloader.Text;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The result of the download if it was a binary file
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                if (_downloader != null)
                {
                    return _downloader.Bytes;
                }
                return null;
            }
        }

        private DownloaderType GetDownloaderType(string url)
        {
            if ( url.Contains("jar:file:///") == true )
            {
                return DownloaderType.WWW;
            }
            else
            if ( url.Contains("http://") == true 
                || url.Contains("https://") == true 
                || url.Contains("file:///") == true 
                || url.Contains("file://") == true /* UnityWebRequests do support "file://"*/ )
            {
                return DownloaderType.WebRequest;
            }
            // Anything without a recognised scheme, such as a bare local path, is read as a plain
            // file.
            return DownloaderType.File;
        }

        /// <summary>
        /// Selects a downloader based on the type of download enum
        /// [WebRequest, WWW or File]
        /// </summary>
        private IFileDownloader GetDownloader(DownloaderType type)
        {
            // Every enum value is handled in the switch, so this stays null only for a value
            // outside the three cases.
            IFileDownloader downloaderImpl = null;
            switch (type)
            {
                case DownloaderType.File:
                    downloaderImpl = new EditorFileDownloader();
                    break;

                case DownloaderType.WWW:
                    downloaderImpl = new WWWFileDownloader();
                    break;

                case DownloaderType.WebRequest:
                    downloaderImpl = new WebRequestFileDownloader();
                    break;
            }

            UnityEngine.Debug.Log("Sekect dl: " + downloaderImpl.GetType());
            return downloaderImpl;
        }

        /// <summary>
        /// Downloads a file from the specified url
        /// </summary>
        public IPromise<IFileDownloader> Download(string url, FileContentType fileContentType)
        {
            var type = GetDownloaderType(url);
            // The downloader is created before the download starts, so IsDone and Progress can be
            // polled as soon as this returns.
            _downloader = GetDownloader(type);
            if (_downloader != null)
            {
                return _downloader.Download(url, fileContentType);
            }
            return null;
        }
    }
}
