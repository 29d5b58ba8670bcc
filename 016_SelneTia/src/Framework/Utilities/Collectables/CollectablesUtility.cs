/*
 * Static helpers that pick albums whose lifecycle is running now, ordered by start time. The time
 * source is fetched lazily from a shared singleton the first time it is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.CyleBex.Infrastructure;

namespace SelneTia.Framework.Utilities.Collectables
{
    public static class CollectablesUtility
    {
        static ITime _time;
        static ITime Time => _time ?? (_time = CoreTechSingleton.GetOrAddSingletonObject<ITime>(() => new Time()));

        #region Album Ordering

        /// <summary>
        /// Active means started strictly before now with time left before the end still positive.
        /// </summary>
        static readonly Func<IAlbum, bool> IsAlbumActiveNowSelector = album => album.Lifecycle.StartTime < Time.Now && album.Lifecycle.UntilEnd > TimeSpan.Zero;
        static readonly Func<IAlbum, long> AlbumStartDateSelector = album => album.Lifecycle.StartTime.Ticks;

        /// <summary>
        /// Returns every active album as an array, earliest start first.
        /// </summary>
        public static IEnumerable<IAlbum> GetOrderedActiveAlbums(IEnumerable<IAlbum> albums) => albums.Where(IsAlbumActiveNowSelector).OrderBy(AlbumStartDateSelector).ToArray();
        /// <summary>
        /// Returns the earliest-starting active album, or null if none is active.
        /// </summary>
        public static IAlbum SelectActiveAlbum(IEnumerable<IAlbum> albums) => albums.Where(IsAlbumActiveNowSelector).OrderBy(album => album.Lifecycle.StartTime.Ticks).FirstOrDefault();

        #endregion Album Ordering
    }
}
