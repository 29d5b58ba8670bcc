/*
 * Exception carrying a GameAssetError for handlers; no message is set, so Message stays default.
 */
using SelneTia.Framework.Mvp.Models.Gdk.Errors;
using System;

namespace SelneTia.Framework.Mvp.Models.Gdk.Exceptions
{
    public class AssetException : Exception
    {
        public readonly GameAssetError Error;

        public AssetException(GameAssetError error)
        {
            Error = error;
        }
    }
}
