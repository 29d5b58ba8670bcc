/*
 * Top-bar ticker shown inside a game: on Start it loads the ticker prefab asynchronously, only for
 * games with Single jackpots, then runs Init with it and applies the current qualifying-bet state.
 * While enabled it follows the model's qualifying-bet value. It switches a child helper between
 * its enabled and disabled objects and points the handler's TicketGameObject at whichever one is
 * shown.
 */
using System;
using SelneTia.JalraTo.Data;
using SelneTia.JalraTo.Data.Jackpot2D;
using SelneTia.JalraTo.Mvp.Jackpots;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Jackpots;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [RequireComponent(typeof(JackpotTickerInGamePresenter))]
    public class JackpotTickerInGameView : JackpotTickerBase2DView<JackpotTickerInGamePresenter>
    {
        #region Fields
        private JackpotTickerInGameViewHelper _jackpotTickerInGameViewHelper;
        #endregion //Fields        

        #region Properties
        protected JackpotTickerInGameViewHelper JackpotTickerInGameViewHelper
        {
            get
            {
                if (_jackpotTickerInGameViewHelper == null)
                {
                    // GetComponentInChildren skips inactive objects by default, and a null result
                    // is not cached, so the search repeats on each read until a helper is found.
                    _jackpotTickerInGameViewHelper = GetComponentInChildren<JackpotTickerInGameViewHelper>();
                }

                return _jackpotTickerInGameViewHelper;
            }
        }
        #endregion //Properties
        #region Methods

        private bool IsJackpotValid(IJackpotGameDecorator jackpotGameDecorator)
        {
            return jackpotGameDecorator != null && jackpotGameDecorator.HasJackpotsOfType(JackpotTemplateType.Single);
        }

        protected override void Start()
        {
            if (IsJackpotValid(Presenter.JackpotGame))
            {
                var jackpotLoader = new JackpotLoader();
                jackpotLoader.LoadJackpot(AssetModel, Presenter.JackpotGame, JackpotTickerTargetType.InGameTopBarView)
                .Then(Lambda(
                    (GameObject jackpotTickerInstance) =>
                    {
                        // Checked again when the load completes, against the presenter's game at
                        // that moment, so Init runs only if that game still has Single jackpots.
                        if (IsJackpotValid(Presenter.JackpotGame))
                        {
                            Init(jackpotTickerInstance, Presenter.CurrentGame, JackpotTickerTargetType.InGameTopBarView);
                            // Init does not apply the qualifying state, so the current value is
                            // pushed here after the handler exists.
                            this.OnQualifyingJackpotBetChanged(Presenter.JackpotsModel.IsQualifyingJackpotBet.Value);
                        }
                    }))
                .Fail(Lambda(
                    (Exception ex) =>
                    {
                        // A failed load leaves the view without graphics or a handler; only a
                        // warning naming the game's sprite sheet is logged.
                        Log.Warn(this, "Error creating jackpot ticker type for game: [" + Presenter.CurrentGame.SpritesheetName + "]");
                    }));
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Presenter.JackpotsModel.IsQualifyingJackpotBet.AddListenerAndCallIt(this.OnQualifyingJackpotBetChanged);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            Presenter.JackpotsModel.IsQualifyingJackpotBet.OnChange -= this.OnQualifyingJackpotBetChanged;
        }

        public void OnQualifyingJackpotBetChanged(bool isQualifying)
        {
            if (JackpotTickerInGameViewHelper != null)
            {
                this.JackpotHandler.TicketGameObject = JackpotTickerInGameViewHelper.SetEnabled(isQualifying);
            }
        }
        #endregion //Methods
    }
}
