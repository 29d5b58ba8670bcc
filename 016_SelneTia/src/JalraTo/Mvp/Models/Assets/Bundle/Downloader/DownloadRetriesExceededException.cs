/*
 * Exception carrying a message and the inner exception that caused it.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Downloader
{
    class DownloadRetriesExceededException : Exception
    {
        internal DownloadRetriesExceededException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
