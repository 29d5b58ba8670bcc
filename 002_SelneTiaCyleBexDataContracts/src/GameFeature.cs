/*
 * Fills a game feature's icon name and description from a JSON object. Each value is copied only
 * when its key is present, so an absent key leaves the property unchanged: null on a fresh
 * instance, or the value from an earlier Read.
 */
using System;
using System.Linq;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts
{
    #region Interface implementation of IGameFeature

    /// <summary>
    /// IGameFeature implementation
    /// </summary>
    public class GameFeature : IGameFeature, IJSonReadable
    {
        /// <inheritdoc/>
        public string Description { get; private set; }
        /// <inheritdoc/>
        public string IconName { get; private set; }

        /// <inheritdoc/>
        public void Read(IJSonObject input)
        {
            if (input.Contains("icon_name"))
                IconName = input["icon_name"].StringValue;
            if (input.Contains("desc"))
                Description = input["desc"].StringValue;
        }
    }

    #endregion
}
