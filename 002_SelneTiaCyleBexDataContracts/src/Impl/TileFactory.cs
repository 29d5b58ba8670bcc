/*
 * Chooses the tile configuration class from config_type: "game" and "crm_tile" are parsed, any
 * other value is logged and returns null, and input without config_type is read as a game tile.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    public class TileFactory
    {
        public static ITileConfiguration Create(IJSonObject input)
        {
            if (input.Contains("config_type"))
            {
                switch (input["config_type"].StringValue)
                {
                    case "game":
                        return Json.ToObject<GameTileConfiguration>(input);
                    case "crm_tile":
                        return Json.ToObject<CrmTileConfiguration>(input);
                    default:
                        Logger.Warn?.Invoke(null, string.Format("Unknown tile type: {0}", input["config_type"].StringValue));
                        break;
                }
                // Reached only for unknown types, since the two known cases return directly.
                return null;
            }

            return Json.ToObject<GameTileConfiguration>(input);
        }
   }
}
