using System;

namespace SelneTia.CyleBex.Infrastructure.Networking.Downloader
{
  /// <summary>
  /// Carries the download that failed, so a handler can tell which item broke.
  /// </summary>
  public class DownloadException: Exception
  {
    public IDownload Download;

    /// <summary>The HTTP status of the failed download; 0 when there was none (cancelled, network error).</summary>
    public long HttpStatusCode;

    public DownloadException(IDownload download, string message)
      : base(message)
    {
      Download = download;
    }
  }
}
