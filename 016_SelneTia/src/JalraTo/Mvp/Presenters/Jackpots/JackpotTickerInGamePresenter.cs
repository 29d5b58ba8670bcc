/*
 * Binds the ticker to the current game's jackpot at Awake, instead of through InitWithGame. While
 * enabled, it forwards the jackpot model's disable event to JackpotDisabled, but only for this
 * jackpot's game id.
 */
using System;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;

namespace SelneTia.JalraTo.Mvp.Presenters.Jackpots
{
    /// <summary>
    /// Jackpot Ticker Interface for Game level Jackpot - Single Jackpot
    /// </summary>
    public class JackpotTickerInGamePresenter : JackpotTickerPresenter
    {
        public Action JackpotDisabled;

        public void Awake()
        {
            CurrentGame = GameModel.CurrentGame.Value;
            // JackpotGame stays null when the current game has no jackpot, and then disable events
            // are ignored.
            JackpotGame = JackpotsModel.GetJackpotGame(CurrentGame);
        }

        protected void OnEnable()
        {
            JackpotsModel.JackpotDisabled += OnJackpotDisabled;
        }

        protected void OnDisable()
        {
            JackpotsModel.JackpotDisabled -= OnJackpotDisabled;
        }

        public bool IsQualifyingJackpotBet()
        {
            return JackpotsModel.IsQualifyingJackpotBet.Value;
        }

        private void OnJackpotValueChanged()
        {
            if (JackpotValueChanged != null)
            {
                JackpotValueChanged();
            }
        }

        /// <summary>
        /// Events for other games' ids are ignored, as are all events once JackpotGame is null.
        /// </summary>
        private void OnJackpotDisabled(int gameId)
        {
            if (JackpotGame != null && JackpotGame.GameId == gameId)
            {
                JackpotDisabled();
            }
        }
    }
}
