using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Jackpots;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Views.Carousel;
using SelneTia.JalraTo.View.GameShowCase.Tiles;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.JalraTo.View.GameShowCase
{
    /// <summary>
    /// Lobby showcase on the 3D carousel: builds a tile for every shown tile of the category, gives
    /// each its own slot in the order the category lists them, and adds a jackpot ticker to game
    /// tiles whose game has a jackpot.
    /// </summary>
    public class GameShowCase3DView : GameShowCaseView<GameShowCasePresenter>
    {
        [SerializeField] private GameObject _jackpotTickerPrefab;

        private readonly List<CashManCarouselBaseTileView> _tileViews = new List<CashManCarouselBaseTileView>();

        /// <summary>
        /// The application's asset model, which loads the tile prefabs from their bundles.
        /// </summary>
        private IAssetModel TileAssetModel
        {
            get { return FindObjectOfType<ApplicationModelLocator>().Get<IAssetModel>(); }
        }

        /// <summary>
        /// Game tiles and CRM tiles are what a lobby category holds.
        /// </summary>
        public override void Init(ShowCaseType showCaseType)
        {
            base.Init(showCaseType);
            Factory.Register(new GameTileFactory());
            Factory.Register(new CrmTileFactory());
        }

        /// <summary>
        /// Tiles load one by one; the slots are built only when the last has loaded or failed, so
        /// the carousel keeps the category's order whatever order the loads finish in. A tile that
        /// fails to load is left out.
        /// </summary>
        public override void AddTiles(IEnumerable<ITileConfiguration> tiles)
        {
            var shownTiles = new List<ITileConfiguration>(FilterTiles(tiles));
            var createdTiles = new GameObject[shownTiles.Count];
            var pending = shownTiles.Count;
            TotalTileNumber = shownTiles.Count;

            if (pending == 0)
            {
                BuildSlots(shownTiles, createdTiles);
                return;
            }

            for (var i = 0; i < shownTiles.Count; i++)
            {
                var index = i;
                Factory.Create(TileAssetModel, shownTiles[i], showCaseType)
                    .Then(createdTile =>
                    {
                        createdTiles[index] = createdTile;
                        if (--pending == 0)
                        {
                            BuildSlots(shownTiles, createdTiles);
                        }
                    })
                    .Fail(exception =>
                    {
                        Log.Error(this, "Tile could not be created: " + exception.Message);
                        if (--pending == 0)
                        {
                            BuildSlots(shownTiles, createdTiles);
                        }
                    });
            }
        }

        private void BuildSlots(List<ITileConfiguration> shownTiles, GameObject[] createdTiles)
        {
            var showCase = Presenter.ShowCaseBehaviour;
            for (var i = 0; i < createdTiles.Length; i++)
            {
                if (createdTiles[i] == null)
                {
                    continue;
                }

                var tileView = createdTiles[i].GetComponent<CashManCarouselBaseTileView>();
                if (tileView == null)
                {
                    Log.Error(this, "Tile " + createdTiles[i].name + " has no tile view");
                    Destroy(createdTiles[i]);
                    continue;
                }

                var slotObject = new GameObject("Slot" + i, typeof(RectTransform));
                slotObject.transform.SetParent(showCase.transform, false);
                var slot = slotObject.AddComponent<CashManCarouselSlotTile>();
                createdTiles[i].transform.SetParent(slotObject.transform, false);

                tileView.GameShowCasePresenter = Presenter;
                tileView.Configuration = shownTiles[i];
                slot.Add(tileView);
                showCase.AddSlot(slot);
                _tileViews.Add(tileView);
            }

            showCase.Configure();
            TilesHasBeenLoaded();
        }

        /// <summary>
        /// Without a ticker prefab the tiles show no jackpot.
        /// </summary>
        protected override void CreateJackpots()
        {
            foreach (var tileView in _tileViews)
            {
                var gameTileView = tileView as CashManCarouselGameTileView;
                if (_jackpotTickerPrefab == null || gameTileView == null || Presenter.GetJackpotGame(gameTileView.GameConfiguration) == null)
                {
                    continue;
                }

                TotalJackpot++;
                var targetType = showCaseType == ShowCaseType.HighRoller ? JackpotTickerTargetType.TileViewHighLimit : JackpotTickerTargetType.TileView;
                gameTileView.InitJackpot().Init(_jackpotTickerPrefab, gameTileView.GameConfiguration, targetType);
                CurrentJackpot++;
            }

            CarouselCreationComplete();
        }

        public override void RemoveTiles(Action callbackFunction)
        {
            _tileViews.Clear();
            if (Presenter.ShowCaseBehaviour != null)
            {
                Presenter.ShowCaseBehaviour.ClearAll();
            }

            if (callbackFunction != null)
            {
                callbackFunction();
            }
        }
    }
}
