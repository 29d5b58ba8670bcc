/*
 * Contract for fetching an image from a URL as a promise of a Unity Texture.
 */
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.ImageDownloader
{
    public interface IDownloadImageModel : IModel
    {
        IPromise<Texture> DownloadImageWithUrl(string url);
    }
}
