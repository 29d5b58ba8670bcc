/*
 * Runs a 2D jackpot ticker: it instantiates the prefab under this view, tells listeners through
 * OnGfxAdded and OnGfxToBeRemoved when the graphics appear or go, and forwards each presenter
 * value change to the jackpot handler. When the presenter raises DisableJackpot, the graphics are
 * destroyed and JackpotDisabled is raised. Both Gfx events pass this view's own GameObject, not
 * the instantiated graphics.
 */
using System;
using SelneTia.JalraTo.Mvp.Jackpots;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [RequireComponent(typeof(JackpotTickerPresenter))]
    public class JackpotTickerBase2DView<TPresenter> : Jackpots.JackpotTickerBaseView<TPresenter> where TPresenter : JackpotTickerPresenter
    {
        public event Action JackpotDisabled;
        public event Action<GameObject> OnGfxAdded;
        public event Action<GameObject> OnGfxToBeRemoved;

        public JackpotTickerTargetType JackpotTickerTargetType
        {
            get { return _jackpotTickerTargetType; }
        }

        #region UnityStuff
        protected override void OnEnable()
        {
            base.OnEnable();
            // DisableJackpot stays subscribed while the view is disabled; only Dispose removes it,
            // so a disabled ticker can still tear down its graphics.
            Presenter.JackpotValueChanged += OnJackpotTextChanged;
            Presenter.DisableJackpot += OnDisableJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Presenter.JackpotValueChanged -= OnJackpotTextChanged;
        }
        #endregion //UnityStuff
        #region Disposable
        public void Dispose()
        {
            Presenter.DisableJackpot -= OnDisableJackpot;
        }
        #endregion //Disposable
        public override bool IsReady()
        {
            // Unity's overloaded null check also counts a destroyed object as null once
            // destruction has taken effect. This therefore turns false after CheckGFXToBeRemoved
            // or OnDisableJackpot without the field being cleared.
            return _jackpotObject != null;
        }

        #region Public

        public virtual void OnJackpotTextChanged()
        {
            // Null until CreateJackpotHandler has run, so value changes that arrive before Init
            // are dropped.
            if (JackpotHandler != null)
            {
                JackpotHandler.SetJackpotText(Presenter.JackpotGame);
            }
        }

        public bool HasJackpotOfType(SelneTia.CyleBex.DataContracts.JackpotTemplateType type)
        {
            return Presenter.HasJackpotOfType(type);
        }
        #endregion //Public

        protected void CheckGFXToBeRemoved()
        {
            if (_jackpotObject != null)
            {
                if (OnGfxToBeRemoved != null) {
                    OnGfxToBeRemoved(gameObject);
                }

                Destroy(_jackpotObject);
            }
        }

        #region Methods


        protected void GFXCreated()
        {
            if (OnGfxAdded != null) {
                OnGfxAdded(gameObject);
            }

            Presenter.JackpotCreated(); 
        }

        /// <summary>
        /// The link tickers' form: the graphics object they built is handed over; listeners hear of
        /// the view as with GFXCreated().
        /// </summary>
        protected void GFXCreated(GameObject jackpotObject)
        {
            GFXCreated();
        }

        /// <summary>
        /// Shows or hides the jackpot graphics; link tickers also toggle their mediator's object.
        /// </summary>
        protected virtual void EnabledGfx(bool value)
        {
            if (_jackpotObject != null)
            {
                SetActive(_jackpotObject, value);
            }
        }

        protected void SetActive(GameObject obj, bool value)
        {
            obj.SetActive(value);
        }

        protected override void InstantiateJackpot()
        {
            CheckGFXToBeRemoved();

            _jackpotObject = Instantiate(JackpotPrefab);
            // Passing false keeps the prefab's local position, rotation and scale relative to this
            // view instead of preserving its world placement.
            _jackpotObject.transform.SetParent(transform, false);

            // Runs after parenting, so OnGfxAdded listeners and Presenter.JackpotCreated see the
            // new graphics already in place under this view.
            GFXCreated();
        }

        protected void OnDisableJackpot()
        {
            if (OnGfxToBeRemoved != null) {
                OnGfxToBeRemoved(gameObject);
            }

            // Unsubscribing before Destroy stops value changes from reaching the handler that was
            // given this object as its TicketGameObject. JackpotDisabled is raised only after the
            // teardown.
            Presenter.JackpotValueChanged -= OnJackpotTextChanged;
            Destroy(_jackpotObject);

            if (JackpotDisabled != null) {
                JackpotDisabled();
            }
        }
        #endregion //Methods
    }
}
