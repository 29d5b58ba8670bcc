using System;

namespace SelneTia.CyleBex.Infrastructure.Networking.Downloader
{
  /// <summary>
  /// Carries the download that failed, so a handler can tell which item broke.
  /// </summary>
  public class DownloadException: Exception
  {
    public IDownload Download;

    public DownloadException(IDownload download, string message)
      : base(message)
    {
      Download = download;
    }
  }
}
