/*
 * Holds a game and its jackpot, relays tier changes to JackpotValueChanged, and on removal clears
 * the jackpot and notifies DisableJackpot listeners. Calls go in order: InitWithGame sets the game
 * and jackpot, JackpotCreated attaches the handlers, and Dispose detaches them.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;
using JackpotsModel = SelneTia.JalraTo.Mvp.Models.Jackpots.ICashmanJackpotsModel;

namespace SelneTia.JalraTo.Mvp.Presenters.Jackpots
{
    /// <summary>
    /// Base JackpotTicker interface for Game level jackpot
    /// </summary>
    public class JackpotTickerPresenter : PresenterBehaviour
    {
        public Action JackpotValueChanged;
        public ICategory category;
        public IGameConfiguration CurrentGame;
        public IJackpotGameDecorator JackpotGame;

        /// <summary>
        /// The custom event accessors store listeners here. A delegate added twice is stored once,
        /// and removing one that is absent does nothing.
        /// </summary>
        private List<Action> _disableJackpotListeners = new List<Action>();

        public event Action DisableJackpot
        {
            add
            {
                if (!_disableJackpotListeners.Contains(value))
                {
                    _disableJackpotListeners.Add(value);
                }
            }

            remove
            {
                if (_disableJackpotListeners.Contains(value))
                {
                    _disableJackpotListeners.Remove(value);
                }
            }
        }

        public GameModel GameModel => Locator.Get<GameModel>();

        public JackpotsModel JackpotsModel => Locator.Get<JackpotsModel>();

        public virtual void InitWithGame(IGameConfiguration game)
        {
            CurrentGame = game;
            JackpotGame = JackpotsModel.GetJackpotGame(game);
        }

        public void JackpotCreated()
        {
            if (JackpotGame != null)
            {
                // Handlers are attached only when the game has a jackpot; without one,
                // JackpotValueChanged is never raised.
                JackpotGame.TiersChanged += OnJackpotValueChanged;
                JackpotGame.JackpotRemoved += OnJackpotRemoved;

                //Once it's initialized, send one jackpot change notification to update values as most-likely nobody will be listening for jackpot changes before then
                OnJackpotValueChanged();
            }
        }

        private void OnJackpotValueChanged()
        {
            if (JackpotValueChanged != null)
            {
                JackpotValueChanged();
            }
        }

        private void OnJackpotRemoved()
        {
            // The jackpot is cleared before listeners run, so they already see HasJackpot as
            // false. Iterating a copy lets a listener unsubscribe during the call.
            JackpotGame = null;

            if (_disableJackpotListeners.Count > 0)
            {
                foreach (var listener in _disableJackpotListeners.ToArray())
                {
                    listener();
                }
            }
        }

        public bool HasJackpot(IGameConfiguration game)
        {
            return JackpotGame != null;
        }

        /// <summary>
        /// Returns false when there is no jackpot.
        /// </summary>
        public bool HasJackpotOfType(JackpotTemplateType type)
        {
            if (JackpotGame != null)
            {
                return JackpotGame.HasJackpotsOfType(type);
            }

            return false;
        }

        /// <summary>
        /// Detaches the two handlers JackpotCreated attached, provided JackpotGame is still set.
        /// </summary>
        public void Dispose()
        {
            if (JackpotGame != null)
            {
                JackpotGame.TiersChanged -= OnJackpotValueChanged;
                JackpotGame.JackpotRemoved -= OnJackpotRemoved;
            }
        }
    }
}
