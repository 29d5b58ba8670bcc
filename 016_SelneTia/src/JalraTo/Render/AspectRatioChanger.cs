/*
 * Sets an AspectRatioFitter's ratio to a fixed override when the configured location and
 * orientation match the current state. Awake resolves the fitter and applies the override once,
 * and ApplyChanges can be called again to reapply it. IsValid first checks the location mask
 * against whether a game is running, then filters by screen orientation.
 */
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Presenters;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Render
{
    [RequireComponent(typeof(AspectRatioFitter))]
    public class AspectRatioChanger : PresenterBehaviour
    {
        public enum Orientation
        {
            Landscape,
            Portait
        }

        [SerializeField]
        private Core.LocationMask         _location;
        [SerializeField]
        private AspectRatioFitter         _aspectFitter;

        [SerializeField]
        private float                     _aspectRatioOverride;
        [SerializeField]
        private Orientation                 _orientation;

        protected Core.LocationMask Location { get { return this._location; } }

        private bool                      _inizialized;

        /// <summary>
        /// Null when Locator is null; a null model makes IsInGame false, so the state is treated as
        /// lobby.
        /// </summary>
        public ICashmanGameModel GameModel => Locator?.Get<ICashmanGameModel>();

        protected bool IsInGame
        {
            get
            {
                if (GameModel == null)
                {
                    return false;
                }
                else
                {
                    return GameModel.HasCurrentGame;
                }
            }
        }

        protected bool IsInLandScapeMode
        {
            get
            {
                if (Screen.orientation == ScreenOrientation.Landscape ||
                    Screen.orientation == ScreenOrientation.LandscapeLeft ||
                    Screen.orientation == ScreenOrientation.LandscapeRight)
                {
                    return true;
                }
                return false;
            }
        }

        protected bool IsInPortaitMode
        {
            get
            {
                if (Screen.orientation == ScreenOrientation.Portrait ||
                    Screen.orientation == ScreenOrientation.PortraitUpsideDown)
                {
                    return true;
                }
                return false;
            }
        }

        public virtual bool IsValid()
        { 
            bool isValid = false;
            bool isInGame = this.IsInGame;

            // The two flags combine as OR: Game alone passes only during a game, Lobby alone only
            // outside one, both pass in either case, and neither always fails.
            if (_location.IsActive(Core.GameLocationTypes.Game))
            {
                if (isInGame)
                {
                    isValid = true;
                }
            }
            if (_location.IsActive(Core.GameLocationTypes.Lobby))
            {
                if (!isInGame)
                {
                    isValid = true;
                }
            }

            if (isValid)
            {

                // Each setting rejects only the opposite group: Landscape fails in Portrait or
                // PortraitUpsideDown, Portait fails in any landscape value, and values in neither
                // group, such as AutoRotation, pass.
                switch (_orientation)
                {
                    case Orientation.Landscape:
                        if (IsInPortaitMode)
                        {
                            isValid = false;
                        }
                        break;
                    case Orientation.Portait:
                        if (IsInLandScapeMode)
                        {
                            isValid = false;
                        }
                        break;
                }
            }

            return isValid;
        }

        private void Awake()
        {
            this.Initialize();
            this.ApplyChanges();
        }

        #region Initialization
        private void Initialize()
        {
            if (this._inizialized)
            {
                return;
            }

            // The fitter is looked up only when the inspector left it unassigned, and the
            // initialized flag is set only on that path.
            if (this._aspectFitter == null)
            {
                this._aspectFitter = gameObject.GetComponent<AspectRatioFitter>();
                _inizialized = true;
            }
        }
        #endregion

        public void ApplyChanges()
        {
            // When IsValid fails, the fitter keeps whatever ratio it already had.
            if (IsValid() && this._aspectFitter != null)
            {
                this._aspectFitter.aspectRatio = this._aspectRatioOverride;
            }
        }
    }
}
