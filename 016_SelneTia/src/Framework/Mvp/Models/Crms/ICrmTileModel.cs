using System;
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Crms.Data;

namespace SelneTia.Framework.Mvp.Models.Crms
{
    /// <summary>
    /// ICrmTileModel is responsible for managing the state of in-game CRM Feeds (i.e: <see cref="ICrmTile"/>) defined in the configuration of
    /// <see cref="SelneTia.CoreTech.DataContracts.IGameConfiguration"/> through <see cref="SelneTia.CoreTech.DataContracts.ICrmTileConfiguration"/>. The <see cref="ICrmTile"/>s
    /// created from the configuration are contained within this singleton object and accessible at a specific game tile via <see cref="TryGetCrmsForTile"/>
    /// </summary>
    public interface ICrmTileModel : IModel
    {
        /// <summary>
        /// Both events pass the tile id first. It is the same string key that TryGetCrmsForTile
        /// takes.
        /// </summary>
        event Action<string, ICrmTile> CrmAdded;
        event Action<string, ICrmTile> CrmRemoved;
        /// <summary>
        /// Follows the Try pattern. Check the return value before reading crms.
        /// </summary>
        bool TryGetCrmsForTile(string tileId, out List<ICrmTile> crms);
    }
}
