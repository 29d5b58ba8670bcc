/*
 * Base for jackpot ticker views: Init stores the prefab and target type, initialises the presenter
 * with the game, builds the graphics through the subclass's InstantiateJackpot, and then picks a
 * handler for the game's jackpot kind. The order matters: InstantiateJackpot reads JackpotPrefab,
 * and the handler is given the instantiated object and reads Presenter.JackpotGame.
 */
using System;
using SelneTia.JalraTo.Mvp.Jackpots;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [RequireComponent(typeof(JackpotTickerPresenter))]

    public abstract class JackpotTickerBaseView<TPresenter> : ViewBehaviour<TPresenter> where TPresenter : JackpotTickerPresenter
    {
        /// <summary>
        /// A plain delegate field, not an event: OnEnable subscribes whatever it holds at that
        /// moment, so assigning it later has no effect until the next enable. OnDisable removes the
        /// value it holds then.
        /// </summary>
        public Action JackpotTextChanged;

        #region Fields
        protected JackpotTickerTargetType _jackpotTickerTargetType;

        protected GameObject JackpotPrefab;
        protected IJackpotHandler JackpotHandler;

        protected GameObject _jackpotObject;


        #endregion //Fields              

        public abstract bool IsReady();

        #region UnityStuff
        protected JackpotTickerBaseView() { }

        protected virtual void Start()
        {

        }

        protected virtual void OnDestroy()
        {

        }

        protected virtual void OnEnable()
        {
            Presenter.JackpotValueChanged += JackpotTextChanged;
        }

        protected virtual void OnDisable()
        {
            Presenter.JackpotValueChanged -= JackpotTextChanged;
        }
        #endregion //UnityStuff
        #region Implementation

        protected abstract void InstantiateJackpot();

        protected virtual void CreateJackpotHandler()
        {
            BaseJackpotHandler<Text> jackpotHandler;

            // Checks run in order and the first match wins: a lightning link beats every template
            // type, then Single, Sap and Wap. For example, a game with both Single and Wap tiers
            // gets the Single handler.
            if (Presenter.JackpotGame.HasLightningLink())
            {
                jackpotHandler = new LightningLinkJackpotHandler<Text>();
            }
            else if (Presenter.JackpotGame.HasJackpotsOfType(JackpotTemplateType.Single))
            {
                jackpotHandler = new SingleJackpotHandler<Text>();
            }
            else if (Presenter.JackpotGame.HasJackpotsOfType(JackpotTemplateType.Sap))
            {
                jackpotHandler = new SapJackpotHandler<Text>();
            }
            else if (Presenter.JackpotGame.HasJackpotsOfType(JackpotTemplateType.Wap))
            {
                jackpotHandler = new WapJackpotHandler<Text>();
            }
            else
            {
                jackpotHandler = new NoneJackpotHandler<Text>();
            }

            // Every handler here is built for UnityEngine.UI.Text, so text updates are plain
            // assignments to its text property.
            jackpotHandler.UpdateTextFunction = (component, msgText) => component.text = msgText;

            jackpotHandler.TicketGameObject = _jackpotObject;
            JackpotHandler = jackpotHandler;
            // Fills the texts at once, so the ticker shows values before the first presenter
            // change arrives.
            JackpotHandler.SetJackpotText(Presenter.JackpotGame);
        }

        #endregion Implementation

        #region Methods

        public void Init(GameObject prefab, IGameConfiguration game, JackpotTickerTargetType jackpotTickerTargetType)
        {
            JackpotPrefab = prefab;
            _jackpotTickerTargetType = jackpotTickerTargetType;
            Presenter.InitWithGame(game);
            InstantiateJackpot();
            CreateJackpotHandler();
        }
        #endregion //Methods
    }
}
