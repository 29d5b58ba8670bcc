/*
 * Identifies a game for the game info view by its category and id.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Mvp.Models.Game;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public interface IGameInfoPayload
    {
        GameCategory Category { get; }
        int GameId  { get; }
    }
}
