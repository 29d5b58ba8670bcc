/*
 * Queues URL and handler pairs with Include; Execute then starts them all together. Their results
 * merge into one promise that reports progress, dispatches when all succeed and fails on the first
 * error.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.Downloader
{
  public class DownloadBatch
  {
    private readonly IDownloader _downloader;

    private readonly IList<BatchJob> _list = new List<BatchJob>();

    public DownloadBatch(IDownloader downloader)
    {
      _downloader = downloader;
    }

    public void Include(string url, DownloadHandler handler)
    {
      _list.Add(new BatchJob
      {
        Url = url,
        Handler = handler
      });
    }

    public IPromise Execute()
    {
      var outcome = new Promise();
      var downloaded = 0;

      // An empty batch dispatches at once, since no download callback would ever do it.
      if (_list.Count == 0)
      {
        outcome.Dispatch();
      }

      foreach (var job in _list)
      {
        _downloader.Download(job.Url, job.Handler).Then(delegate(IDownload download)
        {
          downloaded++;

          if (outcome.State != BasePromise.PromiseState.Pending)
          {
            return;
          }

          if (downloaded == _list.Count)
          {
            outcome.Dispatch();
          }
          else
          {
            // Progress is the finished fraction: 3 of 4 reports 0.75, and the last download
            // dispatches instead of reporting.
            outcome.ReportProgress((float) downloaded / _list.Count);
          }

        }).Fail(delegate(System.Exception exception)
        {
          // Only the first failure is reported; later failures and later successes are ignored.
          if (outcome.State != BasePromise.PromiseState.Pending)
          {
            return;
          }

          outcome.ReportFail(exception);
        });
      }

      return outcome;
    }

    private class BatchJob
    {
      public string Url;

      public DownloadHandler Handler;
    }
  }
}
