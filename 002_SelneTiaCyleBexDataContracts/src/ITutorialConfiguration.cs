/*
 * Tutorial settings: a Show flag and a game configuration string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ITutorialConfiguration
    {
        bool Show { get; }

        string GameConfiguration { get; }
    }
}
