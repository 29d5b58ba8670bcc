/*
 * Keeps download failures in a first-in, first-out queue on a singleton that is created on first
 * use. ErrorReported fires after each record is queued, so listeners can drain it with
 * GetNextError. GetNextError returns null once the queue is empty.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

using SelneTia.CyleBex.Infrastructure.Networking.Downloader;

namespace SelneTia.Framework.Mvp.Models.Assets.Bundle.Downloader
{
    public class DownloadErrorRecord
    {
        public readonly Timer Timer;
        public readonly string Url;
        public readonly string ErrorMessage;
        public readonly string HttpMethod;

        public DownloadErrorRecord(string url,string httpMethod, string errorMessage)
        {
            Timer = new Timer();
            Url = url;
            // A null or empty message is stored as "No message".
            ErrorMessage = string.IsNullOrEmpty(errorMessage) ? "No message" : errorMessage;
            HttpMethod = httpMethod;
        }
    }

    public class DownloadErrorsReporter
    {
        private static DownloadErrorsReporter _instance;
        private readonly Queue<DownloadErrorRecord> _queue;

        private DownloadErrorsReporter()
        {
            _queue = new Queue<DownloadErrorRecord>();
        }

        public static DownloadErrorsReporter Instance
        {
            // The instance is created on first access and shared by every caller afterwards.
            get { return _instance ?? (_instance = new DownloadErrorsReporter()); }
        }

        public event Action ErrorReported;

        public void ReportDownloadError(string url,string httpMethod, string errorMessage)
        {
            _queue.Enqueue(new DownloadErrorRecord(url,httpMethod, errorMessage));

            // The event fires after the enqueue, so a handler can already dequeue the new record.
            if (ErrorReported != null)
            {
                ErrorReported();
            }
        }

        public DownloadErrorRecord GetNextError()
        {
            if (_queue.Count > 0)
            {
                // Records come out in the order they were reported.
                return _queue.Dequeue();
            }
            return null;
        }
    }
}
