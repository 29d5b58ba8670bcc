/*
 * A string-to-string dictionary of lobby assets.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface ILobbyComponents
    {
        IDictionary<string, string> Assets { get; }
    }
}
