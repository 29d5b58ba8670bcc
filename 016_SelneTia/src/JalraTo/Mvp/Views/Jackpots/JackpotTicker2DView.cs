/*
 * Adds two queries to the 2D ticker: whether the presenter holds a jackpot game, and whether that
 * game has a lightning link.
 */
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [RequireComponent(typeof(JackpotTickerPresenter))]
    public class JackpotTicker2DView : JackpotTickerBase2DView<JackpotTickerPresenter>
    {
        public bool HasJackpot()
        {
            return !(Presenter.JackpotGame == null);
        }

        public bool HasLightningLink()
        {
            if (!HasJackpot())
                return false;

            return Presenter.JackpotGame.HasLightningLink();
        }
    }
}
