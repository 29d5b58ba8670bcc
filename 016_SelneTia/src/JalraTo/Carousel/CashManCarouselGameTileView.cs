/*
 * Drives one game tile in the carousel: it finds its child graphics, shows the tile as playable,
 * level-locked or denied, and picks a border and layout from the jackpot ticker attached to it.
 * UpdateStatus is the main entry point. It reads the tile's status from the game model and wires
 * the button, then runs OnUpdatedJackpotState to choose the border and the default or multi-tier
 * layout, and finally asks the renderable delegate to redraw the canvas. InitJackpot adds the
 * ticker component and routes its graphics into the tile's renderer tracking, and a disabled
 * jackpot reruns UpdateStatus. A press opens the game info view only for a short, slow release
 * near where it began.
 */
using System;
using SelneTia.JalraTo.Carousel.Generic;
using SelneTia.JalraTo.Data;
using SelneTia.JalraTo.Mvp.Views.Jackpots;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp.Models.Game.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.Carousel
{
    public class CashManCarouselGameTileView : CashManCarouselBaseTileView
    {
        /// <summary>
        /// Child paths relative to the tile's Transform, used by SetupLinks to fill references not
        /// set in the Inspector.
        /// </summary>
        const string GroupMaskPath = "GFXGroup/Mask_Images";
        const string GroupLock = "GFXGroup/Image_LockedBack";

        const string ImageCharacterPath = "GFXGroup/Mask_Images/Image_Character";
        const string ImageLogoPath = "GFXGroup/Mask_Images/Image_Logo";
        const string ImageBackgroundPath = GroupMaskPath + "/Image_Background";
        const string ImageBorderFlatPath = "Image_BorderFlat";
        const string ImageBorderRedBackPath = "Image_BorderRedBack";
        const string ImageBorderPinkBackPath = "Image_BorderPinkBack";
        const string ImageBorderLightningPath = "Image_BorderLightning";
        const string ImageLockedBackPath = GroupLock;
        const string ImageLockedLevelTextPath = ImageLockedBackPath + "/LevelText";

        /// <summary>
        /// Whether the button currently carries the press callback rather than the access-denied
        /// sound. OnVisibilityChanged toggles the button only while this is set.
        /// </summary>
        private bool _buttonIsActive;

        /// <summary>
        /// The border image that currently receives raycasts; SetupInteractiveArea moves raycast
        /// targeting to whichever border is active.
        /// </summary>
        private Image _borderImage;
        public ClippedImage ClipImageCharacter;
        public ClippedImage ClipImageLogo;

        public GameObject BorderFlat;
        public GameObject BorderRed;
        public GameObject BorderPink;
        public GameObject BorderLightning;
        public GameObject ImageLocked;

        public Graphic ButtonGraphic;
        public Text LevelUnlockText;

        /// <summary>
        /// Stored pairs of layouts for the character, logo and button. SetDefaultTransformation
        /// uses the original set and SetMultiTierJackpotTransformation uses the multi-tier set.
        /// </summary>
        [SerializeField, HideInInspector] private RectTransformData _originalCharacterTransformation;
        [SerializeField, HideInInspector] private RectTransformData _multiTierJackpotCharacterTransformation;

        [SerializeField, HideInInspector] private RectTransformData _originalLogoTransformation;
        [SerializeField, HideInInspector] private RectTransformData _multiTierJackpotLogoTransformation;

        [SerializeField, HideInInspector] private RectTransformData _originalButtonTransformation;
        [SerializeField, HideInInspector] private RectTransformData _multiTierJackpotButtonTransformation;

        private JackpotTicker2DView _jackpotTickerView;

        public CashManCarouselGameTileView()
        {
            // Sets the tile type for the base class before any configuration is assigned.
            _type = TileType.Game;
        }

        public IGameTile GameTile
        {
            // The cast yields null when the configuration is not a game tile, and UpdateStatus
            // returns early in that case.
            get { return Configuration as IGameTile; }
            set { Configuration = value; }
        }

        public IGameConfiguration GameConfiguration
        {
            get { return GameTile.Game; }
        }

        protected JackpotTicker2DView JackpotTickerView
        {
            get
            {
                // Falls back to a JackpotTicker2DView already on the object when none has been
                // assigned through InitJackpot.
                if (_jackpotTickerView == null)
                {
                    _jackpotTickerView = GetComponent<JackpotTicker2DView>();
                }
                return _jackpotTickerView;
            }
            set
            {
                _jackpotTickerView = value;
            }
        }

        private bool TouchReleaseIsValid
        {
            get
            {
                if (!GameShowCasePresenter.InputEnabled)
                {
                    return false;
                }

                // All three checks must pass: click time within MaximumClickTimeDuration,
                // normalized velocity at most 1, and release offset within
                // MaximumNormalizedDistanceReleaseOffset. If any one fails, or input is disabled,
                // the press is ignored.
                if (ClickTime <= MaximumClickTimeDuration && 
                    NormalizedVelocity <= 1f && 
                    NormalizedReleaseOffset <= MaximumNormalizedDistanceReleaseOffset)
                {
                    return true;
                }

                return false;
            }
        }

        public RectTransformData OriginalCharacterTransformation
        {
            // Each layout property passes its serialized field by reference, together with the
            // rect transform that field belongs to.
            get { return GetRectTransformData(ref _originalCharacterTransformation, ClipImageCharacter.rectTransform); }
        }

        public RectTransformData MultiTierJackpotCharacterTransformation
        {
            get { return GetRectTransformData(ref _multiTierJackpotCharacterTransformation, ClipImageCharacter.rectTransform); }
        }

        public RectTransformData OriginalLogoTransformation
        {
            get { return GetRectTransformData(ref _originalLogoTransformation, ClipImageLogo.rectTransform); }
        }

        public RectTransformData MultiTierJackpotLogoTransformation
        {
            get { return GetRectTransformData(ref _multiTierJackpotLogoTransformation, ClipImageLogo.rectTransform); }
        }
        public RectTransformData OriginalButtonTransformation
        {
            get { return GetRectTransformData(ref _originalButtonTransformation, ButtonGraphic.rectTransform); }
        }

        public RectTransformData MultiTierJackpotButtonTransformation
        {
            get { return GetRectTransformData(ref _multiTierJackpotButtonTransformation, ButtonGraphic.rectTransform); }
        }
        
        public JackpotTicker2DView InitJackpot()
        {
            // The newly added component replaces any cached ticker. Graphics that the ticker adds,
            // or is about to remove, are forwarded so the tile's canvas renderers follow them.
            JackpotTickerView = gameObject.AddComponent<JackpotTicker2DView>();
            
            if (JackpotTickerView != null)
            {
                JackpotTickerView.JackpotDisabled += OnJackpotDisabled;
                JackpotTickerView.OnGfxAdded += obj => AddCanvasRenderersFromObject(obj);
                JackpotTickerView.OnGfxToBeRemoved += obj => RemoveCanvasRenderersFromObject(obj);
            }
            return JackpotTickerView;
        }

        private void ResetStatus()
        {
            ImageLocked.SetActive(false);
        }

        private void OnUpdatedJackpotState(object sender, EventArgs args)
        {
            // Border rules: no jackpot gives the flat border. A jackpot shows red in the Jackpots
            // category, pink in Default, and none of the three in any other category. The
            // lightning border, when present, follows the lightning-link flag alone.
            var category = GameShowCasePresenter.GameModel.CurrentGameCategory;

            var hasJackpot = JackpotTickerView != null && JackpotTickerView.HasJackpot();
            var hasLightningLink = JackpotTickerView != null && JackpotTickerView.HasLightningLink();
            var shouldUseBorderFlat = !hasJackpot;
            var shouldUseBorderRed = hasJackpot && category == GameCategory.Jackpots;
            var shouldUseBorderPink = hasJackpot && category == GameCategory.Default;

            BorderFlat.SetActive(shouldUseBorderFlat);
            BorderRed.SetActive(shouldUseBorderRed);
            BorderPink.SetActive(shouldUseBorderPink);
            
            if (BorderLightning != null)
            {
                BorderLightning.SetActive(hasLightningLink);
            }

            // Progressive jackpots and lightning links use the multi-tier layout. Every other
            // case, including having no ticker, restores the original layout.
            if (hasJackpot && (JackpotTickerView.HasJackpotOfType(JackpotTemplateType.Progressive) || JackpotTickerView.HasLightningLink()))
            {
                SetMultiTierJackpotTransformation();
            }
            else
            {
                SetDefaultTransformation();
            }

            // Raycast targeting is moved to the new border before visibility is reapplied, so the
            // chosen border ends with raycastTarget equal to Visible.
            SetupInteractiveArea();
            OnVisibilityChanged();
        }

        private void SetupInteractiveArea()
        {
            // The previous border stops catching raycasts before a new one is chosen.
            if (_borderImage != null)
            {
                _borderImage.raycastTarget = false;
            }

            if (BorderFlat.activeSelf)
            {
                _borderImage = BorderFlat.GetComponent<Image>();
            }
            else if (BorderRed.activeSelf)
            {
                _borderImage = BorderRed.GetComponent<Image>();
            }

            // Checked after flat and red, so an active pink border wins. If no border is active,
            // the previous image is kept and re-enabled.
            if (BorderPink.activeSelf)
            {
                _borderImage = BorderPink.GetComponent<Image>();
            }

            if (_borderImage != null)
            {
                _borderImage.raycastTarget = true;
            }
        }

        private void OnJackpotDisabled()
        {
            // UpdateStatus re-evaluates both the status and the border once the jackpot is
            // disabled.
            UpdateStatus();
            IsDirty = true;
        }

        private void SetLevelLockedStatus(bool isLocked, int unlockLevel = 0)
        {
            ImageLocked.SetActive(isLocked);
            SetImagesInComponentEnabled(ImageLocked, isLocked);

            // The level is shown with at least two digits: 5 becomes "05" and 12 stays "12".
            LevelUnlockText.text = isLocked ? unlockLevel.ToString("00") : string.Empty;
            // The button keeps the press callback even while locked; the lock overlay and its
            // images carry the locked look.
            SetButtonActive(true);
        }

        private void SetActiveStatus()
        {
            SetButtonActive(true);
            SetLevelLockedStatus(false);
        }
        
        private void SetUnknowStatus()
        {
            SetButtonActive(false);
        }
        
        private void SetImagesInComponentEnabled(GameObject component, bool isEnabled)
        {
            var images = component.GetComponentsInChildren<Image>(true);

            foreach (var image in images)
            {
                image.enabled = isEnabled;
            }
        }

        private void SetButtonActive(bool value)
        {
            // The Button is created lazily on the tile's GameObject with grey as its pressed
            // colour. Clicks register only when ButtonGraphic exists to be its target.
            if (button == null)
            {
                button = gameObject.AddComponent<Button>();
                var col = button.colors;
                col.pressedColor = Color.grey;
                button.colors = col;

                if (ButtonGraphic != null)
                {
                    ButtonGraphic.raycastTarget = true;
                    button.targetGraphic = ButtonGraphic;

                }
                else
                {
                    Log.Error(this, "The tile " + GameTile.Game.SpritesheetName + " has the backgroud graphic to null and the click can't work");
                }

            }

            if (value)
            {
                // Listeners are cleared first so that repeated calls leave exactly one handler.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(TilePressedCallback);
            }
            else
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => PlayClip("Access Denied", 0, false, AudioGroups.Sounds));
            }

            _buttonIsActive = value;
        }

        protected override void OnVisibilityChanged()
        {
            // The button is toggled only while it holds the press callback; a denied button keeps
            // whatever enabled state it has.
            if (Visible && _buttonIsActive)
            {
                button.enabled = true;
            }

            if (!Visible && _buttonIsActive)
            {
                button.enabled = false;
            }

            if (_borderImage != null)
            {
                _borderImage.raycastTarget = Visible;
            }
        }

        public void SetMultiTierJackpotTransformation()
        {
            // Each stored layout is handed its rect transform through SetInformation. The button
            // entry is skipped when there is no button graphic.
            MultiTierJackpotCharacterTransformation.SetInformation(ClipImageCharacter.rectTransform);
            MultiTierJackpotLogoTransformation.SetInformation(ClipImageLogo.rectTransform);
            if (ButtonGraphic != null)
            {
                MultiTierJackpotButtonTransformation.SetInformation(ButtonGraphic.rectTransform);
            }
        }

        public void SetDefaultTransformation()
        {
            OriginalCharacterTransformation.SetInformation(ClipImageCharacter.rectTransform);
            OriginalLogoTransformation.SetInformation(ClipImageLogo.rectTransform);
            if (ButtonGraphic != null)
            {
                OriginalButtonTransformation.SetInformation(ButtonGraphic.rectTransform);
            }
        }
        
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);

            // The character and logo are tinted grey while pressed and restored to white on
            // pointer exit.
            ClipImageCharacter.color = Color.grey;
            ClipImageLogo.color = Color.grey;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);

            ClipImageCharacter.color = Color.white;
            ClipImageLogo.color = Color.white;
        }

        public override void UpdateStatus()
        {
            // The lock overlay is hidden first, so a null tile returns with it hidden.
            ResetStatus();

            if (GameTile == null)
            {
                return;
            }

            var tileConfiguration = GameShowCasePresenter.GameModel.GetGameTileConfiguration(GameTile.Game);
            switch (tileConfiguration.Status)
            {
                case GameStatus.Enabled:
                    SetActiveStatus();
                    break;
                case GameStatus.Locked:
                    // Reaching the unlock level is enough: with unlock level 8, a player at level
                    // 8 gets a playable tile, while a player at level 7 sees the lock with "08".
                    if (GameShowCasePresenter.UserModel.UserExperience.Value.Level >= tileConfiguration.UnlockLevel)
                    {
                        SetActiveStatus();
                    }
                    else
                    {
                        SetLevelLockedStatus(true, tileConfiguration.UnlockLevel);
                    }
                    break;
                // Disabled and unknown statuses both fall back to the access-denied button.
                case GameStatus.Disabled:
                    SetUnknowStatus();
                    break;
                default:
                    SetUnknowStatus();
                    break;
            }

            // Called with a null sender and null args because the handler ignores them.
            OnUpdatedJackpotState(null, null);
            OnVisibilityChanged();

            // Redraws the 3D canvas so the changed borders and overlays appear.
            CorouselRenderableDelegate.SetDirty();
        }

        public override void TilePressedCallback()
        { 
            if (TouchReleaseIsValid)
            {
                GameShowCasePresenter.GoToGameInfoView(GameTile);
            }
        }

        public override void SetupLinks()
        {
            // Only missing references are searched for; values set in the Inspector are left
            // alone. The character and logo paths must exist, whereas a missing level text or
            // background is skipped quietly.
            if (ClipImageCharacter == null)
            {
                ClipImageCharacter = Transform.FindChild(ImageCharacterPath).gameObject.GetComponent<ClippedImage>();
            }
            
            if (ClipImageLogo == null)
            {
                ClipImageLogo = Transform.FindChild(ImageLogoPath).gameObject.GetComponent<ClippedImage>();

            }

            CheckReference(ImageBorderFlatPath, ref BorderFlat);
            CheckReference(ImageBorderRedBackPath, ref BorderRed);
            CheckReference(ImageBorderPinkBackPath, ref BorderPink);
            CheckReference(ImageBorderLightningPath, ref BorderLightning);
            CheckReference(ImageLockedBackPath, ref ImageLocked);

            if (LevelUnlockText == null)
            {
                var t = Transform.FindChild(ImageLockedLevelTextPath);
                if (t != null)
                {
                    LevelUnlockText = t.GetComponent<Text>();
                }
            }

            if (ButtonGraphic == null)
            {
                var t = Transform.FindChild(ImageBackgroundPath);
                if (t != null)
                {
                    ButtonGraphic = t.GetComponent<Graphic>();
                }
            }

            // Picks the initial raycast border from the borders just linked, then hides the lock
            // overlay until UpdateStatus decides whether to show it.
            SetupInteractiveArea();

            ImageLocked.SetActive(false);
        }
    }
}
