/*
 * Has no access modifier, so it is internal. It raises Progress with a float value.
 */
using System;

namespace SelneTia.CyleBex.Infrastructure.Networking.Downloader
{
    interface IDownloadProgress
    {
        event Action<float> Progress;
    }
}
