/*
 * Holds a looping carousel of the games in one category, used by the game info screen.
 * OnInitializeState loads the category's game tiles, leaving out ComingSoon and non-game tiles,
 * and finds the game named in the payload. If the game is found and a listener is attached, it
 * starts the scroller; otherwise it logs an error and goes back. NextItem and PreviousItem move a
 * wrapping index and raise OnJackpotInfoChanged with the new current game's jackpot. The previous,
 * current and next properties expose the neighbours of the current game, and jackpot info is
 * looked up from the model on each call.
 */
using System;
using System.Collections.Generic;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;
using JackpotsModel = SelneTia.JalraTo.Mvp.Models.Jackpots.ICashmanJackpotsModel;
using SelneTia.Framework.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public struct GameInfoPayload
    {
        /// <summary>
        /// The view the game info screen opens on.
        /// </summary>
        public enum GameInfoActiveState
        {
            Information
        }

        public readonly GameCategory Category;
        public readonly int GameId;
        public readonly GameInfoActiveState ActiveState;
        /// <summary>
        /// ActiveState keeps its default value here, which is Information, the enum's only member.
        /// </summary>
        public GameInfoPayload(GameCategory category,int gameId)
        {
            Category = category;
            GameId = gameId;
        }

        /// <summary>
        /// Opens the category on the given view with no game chosen (GameId stays 0).
        /// </summary>
        public GameInfoPayload(GameCategory category, GameInfoActiveState activeState)
        {
            Category = category;
            ActiveState = activeState;
        }
    }

    public class GameInfoScrollerPresenter : PresenterBehaviour, IInitializeStateHandler<GameInfoPayload>
    {

        public event Action<GameCategory> InitGameScrollerWithCategory;
        public event Action<IJackpotGameDecorator> OnJackpotInfoChanged;

        public IGameConfiguration CurrentGame
        {
            get
            {
                // Returns null instead of throwing when the list is empty or the index is past its
                // end.
                if (_gamesList == null || _currentIndex >= _gamesList.Count)
                {
                    return null;
                }
                return _gamesList[_currentIndex];
            }
        }

        public IGameConfiguration PreviousGame
        {
            get {
                if (_gamesList == null || _previousIndex >= _gamesList.Count)
                {
                    return null;
                }

                return _gamesList[_previousIndex];
            }
        }

        public IGameConfiguration NextGame
        {
            get {
                if (_gamesList == null || _previousIndex >= _gamesList.Count)
                {
                    return null;
                }

                return _gamesList[_nextIndex];
            }
        }

        public IJackpotGameDecorator GetPreviousGameJackpotInfo()
        {
            if (PreviousGame != null)
            {
                // The decorator comes from the jackpots model on every call and may be null for a
                // game without a jackpot.
                return JackpotsModel.GetJackpotGame(PreviousGame);
            }
            return null;
        }

        public IJackpotGameDecorator GetCurrentGameJackpotInfo()
        {
            if (CurrentGame != null)
            {
                return JackpotsModel.GetJackpotGame(CurrentGame);
            }
            return null;
        }

        public IJackpotGameDecorator GetNextGameJackpotInfo()
        {
            if (NextGame != null)
            {
                return JackpotsModel.GetJackpotGame(NextGame);
            }
            return null;
        }

        private int _previousIndex
        {
            get
            {
                if (_gamesList == null)
                {
                    return -1;
                }
                // Wraps backward: with 5 games and a current index of 0, this gives 4.
                return _currentIndex - 1 >= 0 ? _currentIndex - 1 : _gamesList.Count - 1;
            }
        }

        private int _nextIndex
        {
            get
            {
                if (_gamesList == null)
                {
                    return -1;
                }
                // Wraps forward: with 5 games and a current index of 4, this gives 0.
                return _currentIndex + 1 < _gamesList.Count ? _currentIndex + 1 : 0;
            }
        }		
		
        private GameModel GameModel
        {
            get { return Locator.Get<GameModel>(); }
        }

        private JackpotsModel JackpotsModel
        {
            get { return Locator.Get<JackpotsModel>(); }
        }

        public const int PoolSizeValue = 3;

        /// <summary>
        /// Makes sure Back is dispatched at most once, even if Close is called by both this
        /// presenter and GameInfoPresenter. Nothing in this class resets it.
        /// </summary>
        private bool _wasTriggerBackDispatched;
        private int _currentIndex;

        private List<IGameConfiguration> _gamesList = new List<IGameConfiguration>();
        private GameCategory _categoryType;

        public void NextItem()
        {
            // The modulo takes the last game back to the first, so the carousel has no end.
            _currentIndex = (_currentIndex + 1) % _gamesList.Count;
            RaiseNewJackpotInfoEvent();
        }

        public void PreviousItem()
        {
            _currentIndex--;

            if (_currentIndex < 0)
            {
                _currentIndex = _gamesList.Count - 1;
            }
            RaiseNewJackpotInfoEvent();
        }

        private void RaiseNewJackpotInfoEvent()
        {
            if (CurrentGame != null && OnJackpotInfoChanged != null)
            {
                // Subscribers may receive null when the current game has no jackpot decorator.
                OnJackpotInfoChanged(JackpotsModel.GetJackpotGame(CurrentGame));
            }
        }

        public void Close()
        {
            if (!_wasTriggerBackDispatched)
            {
                _wasTriggerBackDispatched = true;
                Back<StateMachineEvents.Triggers>();
            }
        }

        public void OnInitializeState(GameInfoPayload payload)
        {
            _categoryType = payload.Category;

            LoadGamesFromModel();

            // FindIndex returns -1 when no loaded game has the payload's GameId. That happens when
            // the payload carries only a view (GameId 0), or when the game's tile is ComingSoon.
            _currentIndex = _gamesList.FindIndex(p => p.GameId == payload.GameId);

	        // Both a missing game and a missing InitGameScrollerWithCategory subscriber lead to
	        // the error branch, which closes the screen.
	        if (_currentIndex >= 0 && InitGameScrollerWithCategory != null)
	        {
		        InitGameScrollerWithCategory(_categoryType);
		        RaiseNewJackpotInfoEvent();
	        }
	        else
	        {
		        Log.Error(this, payload.GameId + " not found in Category: " + _categoryType + ". Going back to lobby!");
		        Close();
	        }
        }

        private void LoadGamesFromModel()
        {
            // The list is replaced with a new one, not cleared, so the list from an earlier
            // initialization is dropped.
            _gamesList = new List<IGameConfiguration>();
            var category = GameModel.GetCategoryByName(_categoryType);

            if (category != null)
            {
                foreach (ITileConfiguration game in category.Tiles)
                {
                    // Only tiles that are IGameTile are kept, and the status check uses the
                    // configuration the model holds for the tile's game.
                    IGameTile gameTile = game as IGameTile;
                    if (gameTile != null && GameModel.GetGameTileConfiguration(gameTile.Game).Status != GameStatus.ComingSoon)
                    {
                        _gamesList.Add(gameTile.Game);
                    }
                }
            }            
        }
    }
}
