/*
 * Contract for the lobby's game catalogue. It holds categories of tiles, with the current category
 * exposed as a bindable property, and looks up games, game tiles and CRM tiles by id. It also
 * reports and changes lock state, with a GameUnlocked event. Tiles are ITileConfiguration values,
 * so one category can list game tiles and CRM tiles side by side.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.Framework.Mvp.Models.Game
{
    public interface IGameModel : IModel
    {
        ICategory GetCategory(GameCategory name);
        int GetCategoryIndex(GameCategory name);
        BindableProperty<ICategory> CurrentCategory { get; }

        IEnumerable<ITileConfiguration> CurrentCategoryTiles { get; }

        void ChangeCurrentCategory(GameCategory name);
        GameCategory FindGameInAnyCategory(IGameConfiguration game);
        bool CurrentCategoryContainsGame(IGameConfiguration game);

        IEnumerable<IGameConfiguration> Games { get; }
        IGameConfiguration GetGame(int id);
        /// <summary>
        /// CRM tiles are looked up by a string id, while games and game tiles use int ids.
        /// </summary>
        ICrmTileConfiguration GetCrmTileConfiguration(string tileId);

        IEnumerable<IGameConfiguration> GetGamesToDownloadOnDemand();

        event Action<IGameConfiguration> GameUnlocked;

        bool IsEnabled(IGameTile gameTile);
        bool IsUnlocked(IGameTile gameTile);
        bool IsEnabledOrUnlocked(IGameTile gameTile);
        void UnlockGame(IGameConfiguration game);
        bool TryGetGameById(int gameId, out IGameConfiguration game);
        bool TryGetGameTileById(int tileId, out IGameTile gameTile);
        bool TryGetCrmTileById(string tileId, out ICrmTileConfiguration crmTile);
    }
}
