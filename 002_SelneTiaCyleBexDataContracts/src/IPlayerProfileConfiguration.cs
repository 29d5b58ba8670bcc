/*
 * Profile settings: the name length limit in characters and three profile endpoint URLs.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IPlayerProfileConfiguration
    {
        int PlayerNameMaxChar { get; }

        string GetPlayerProfileUrl { get; }

        string SetPlayerProfilBadgeUrl { get; }

        string SetPlayerProfileNameUrl { get; }
    }
}
