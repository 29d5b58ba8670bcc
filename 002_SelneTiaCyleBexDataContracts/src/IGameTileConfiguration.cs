/*
 * Tile settings for one game, extending the base tile configuration with the tile and game ids.
 * Footer and topper each appear twice, once as a name string and once as a typed value. It also
 * holds an unlock level, XP and big-win multipliers, cabinet type, status and substatus, the Sider
 * string, and a lightning requirement.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IGameTileConfiguration : ITileConfiguration
    {
        int GameTileId { get; }

        int GameId { get; }

        string FooterName { get; }

        GameFooter Footer { get; }

        string TopperName { get; }

        GameTopper Topper { get; }

        int UnlockLevel { get; }

        int XpMultiplier { get; }

        int BigWinMultiplier { get; }

        GameCabinet CabinetType { get; }

        GameStatus Status { get; }

        GameSubstatus Substatus { get; }

        string Sider { get; }

        int LightningRequired { get; }
    }
}
