/*
 * Serves file requests by reading the path given as url from the local file system synchronously,
 * so the returned promise is already resolved or failed when Download returns. The read result
 * stays in the instance fields, which drive IsDone, Progress, Text and Bytes.
 */
using System;
using System.IO;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Downloader
{
    public class EditorFileDownloader : IFileDownloader
    {
        private string _text;
        private byte[] _bytes;

        public EditorFileDownloader()
        {
        }

        /// <summary>
        /// Completion is tracked through the text and bytes fields, so either read reports IsDone
        /// true and Progress 1.
        /// </summary>
        public bool IsDone
        {
            get { return _text != null || _bytes != null; }
        }

        public float Progress
        {
            get
            {
                if (_text != null || _bytes != null)
                {
                    return 1f;
                }
                return 0f;
            }
        }

        /// <summary>
        /// Never null: before a text read it gives an empty string, while Bytes stays null until a
        /// bytes read.
        /// </summary>
        public string Text
        {
            get
            {
                if (_text != null)
                {
                    return _text;
                }
                return string.Empty;
            }
        }

        public byte[] Bytes
        {
            get { return _bytes; }
        }

        /// <summary>
        /// Fields are not cleared between calls, so a text read followed by a bytes read leaves
        /// both set.
        /// </summary>
        public IPromise<IFileDownloader> Download(string url, FileContentType fileContentType = FileContentType.Text)
        {
            IPromise<IFileDownloader> promise = new Promise<IFileDownloader>();
            if (File.Exists(url))
            {
                switch (fileContentType)
                {
                    case FileContentType.Text:
                        _text = File.ReadAllText(url);
                        break;
                    case FileContentType.Bytes:
                        _bytes = File.ReadAllBytes(url);
                        break;
                    default:
                        // An unknown content type throws instead of failing the promise, and so do
                        // read errors from File, since neither is caught.
                        throw new ArgumentOutOfRangeException("fileDownloadType", fileContentType, null);
                }

                promise.Dispatch(this);
            }
            else
            {
                promise.ReportFail(new Exception("EditorFileDownloader file doesn't exist at path " + url));
            }
            return promise;
        }
    }
}
