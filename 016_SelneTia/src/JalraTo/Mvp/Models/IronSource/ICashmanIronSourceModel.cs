/*
 * Video ad model for IronSource: it reports whether a video is available and shows one through a
 * promise, with an optional load timeout and an optional placement name.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.IronSource
{
    public interface ICashmanIronSourceModel : IModel
    {
        bool IsVideoAvailable { get; }
        IPromise ShowVideo(TimeSpan? loadTimeout = null, string placementName = null);
    }
}
