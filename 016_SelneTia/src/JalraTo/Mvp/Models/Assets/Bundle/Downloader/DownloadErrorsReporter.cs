using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.CyleBex.Integration.NewRelic.Impl;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader
{
    public class DownloadErrorRecord
    {
        public readonly ITimer Timer;
        public readonly string Url;
        public readonly string ErrorMessage;
        public readonly string HttpMethod;

        public DownloadErrorRecord(string url, string httpMethod, string errorMessage)
        {
            Timer = EditorMode ? (ITimer)new TimerStub() : new DownloadErrorTimer();
            Url = url; 
            ErrorMessage = !string.IsNullOrEmpty(errorMessage) ? errorMessage : "No message"; 
            HttpMethod = httpMethod;
        }

        private static bool EditorMode
        {
            get
            {
#if UNITY_EDITOR
                    return true;
#endif
                return false;
            }
        }

        class DownloadErrorTimer: Timer, ITimer
        {
            void ITimer.Stop()
            {
                base.Stop();
            }
        }
    }

    public class DownloadErrorsReporter
    {
        public event Action ErrorReported;
        private static DownloadErrorsReporter _instance;
        private readonly Queue<DownloadErrorRecord> _queue;

        private DownloadErrorsReporter()
        {
            _queue = new Queue<DownloadErrorRecord>();
        }

        public static DownloadErrorsReporter Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DownloadErrorsReporter();
                }

                return _instance;
            }
        }

        public void ReportDownloadError(string url, string httpMethod, string errorMessage)
        {
            _queue.Enqueue(new DownloadErrorRecord(url, httpMethod, errorMessage));
            if (ErrorReported != null)
            {
                ErrorReported();
            }
        }

        public DownloadErrorRecord GetNextError()
        {
            if(_queue.Count > 0)
                return _queue.Dequeue();
            return null;
        }
    }
}
