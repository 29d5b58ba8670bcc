/*
 * Exception carrying a LoadingError for handlers; its message stays default.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.Gdk
{
    public class LoadingException : Exception
    {
        public readonly LoadingError Error;

        public LoadingException(LoadingError error)
        {
            Error = error;
        }
    }
}
