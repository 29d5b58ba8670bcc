/*
 * Drives a tutorial popup in which a character walks on, a text bubble opens with translated text,
 * and the player closes it. A payload from the presenter starts the flow: the text is set, then
 * the AnimationCommandExecutor's character promise is awaited. An event system component is added
 * to that character and its enter trigger fires from the left or right. The bubble opens after the
 * character arrives, and only then do the UI and close button become usable. Closing reverses the
 * overlay color tween and plays exit on both character and bubble. The presenter closes once three
 * flags show all of these finished.
 */
using System;
using SelneTia.JalraTo.Core.SerializedCommands.Animation;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Tutorial;
using SelneTia.JalraTo.Mvp.Views.Animations;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Utilities;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Tutorial
{
	/// <summary>
	/// Closed over TutorialTriggers; the popup uses one on itself and adds another to the character
	/// object at runtime.
	/// </summary>
	public sealed class TutorialAnimationEventSystem : AbstractAnimationEventSystem<TutorialTriggers>
    {
        
    }

    /// <summary>
    /// Callback counterpart closed over the same trigger type.
    /// </summary>
    public sealed class TutorialAnimationEventSystemCallback : AbstractAnimationEventSystemCallback<TutorialTriggers>
    {
        
    }
    
    /// <summary>
    /// The AnimationCommandExecutor required here is fetched in InitTutorial for the character
    /// promise.
    /// </summary>
    [RequireComponent(typeof(TutorialPopupPresenter), typeof(TutorialAnimationEventSystem), typeof(AnimationCommandExecutor))]
    public class TutorialPopupView : ViewBehaviour<TutorialPopupPresenter>
    {
		#region Fields / Properties - Serialized

	    [SerializeField]
	    private TextMeshProUGUI _messageText;
	    [SerializeField]
	    private Image _textBubbleCorenerLeft;
		/// <summary>
		/// Keeps inspector values that were saved under the misspelled field name.
		/// </summary>
		[FormerlySerializedAs("_textBubbleCorenerRight")]
	    [SerializeField]
	    private Image _textBubbleCornerRight;
	    [SerializeField]
	    private Button _closeButton;
	    [SerializeField]
	    private GameObject _tapToContinueObject;
        [Header("Tooltip Darken Overlay")]
	    [SerializeField]
	    private Image _darkenOverlay;
	    /// <summary>
	    /// The overlay tween runs from the start color to the end color, and the close path
	    /// reverses it.
	    /// </summary>
	    [SerializeField]
	    private Color _darkenOverlayTweenStartColor;
	    [SerializeField]
	    private Color _darkenOverlayTweenEndColor;
	    [SerializeField]
	    private float _darkenTweenDuration = 0.25f;
	    [SerializeField]
		private AnimationCurve _fadeAnimationCurve;

        #endregion Fields / Properties - Serialized

		#region Fields / Properties - Private
	    private ColorTweener _colorTweener;
	    /// <summary>
	    /// Set from the executor's promise and needed before any character trigger can fire.
	    /// </summary>
	    private GameObject _cashmanGameObject;
	    /// <summary>
	    /// This flag and the two after it are set by the three close callbacks; all three must be
	    /// true before the presenter is closed.
	    /// </summary>
	    private bool _isCashmanOffscreen;
	    private bool _isBubbleClosed;
	    private bool _isFadeOutComplete;

        private TutorialAnimationEventSystem _uiAnimationEventSystem;
        private TutorialAnimationEventSystem _cashmanAnimationEventSystem;
        #endregion Fields / Properties - Private

        #region Fields / Properties - Private (get / set)

        /// <summary>
        /// The popup's own event system, found lazily with GetComponent; the character's separate
        /// one is in _cashmanAnimationEventSystem.
        /// </summary>
        private TutorialAnimationEventSystem UIAnimationEventSystem
	    {
		    get
		    {
			    var animEventSystem = _uiAnimationEventSystem != null
				    ? _uiAnimationEventSystem
				    : _uiAnimationEventSystem = GetComponent<TutorialAnimationEventSystem>();

			    return animEventSystem;
		    }
	    }


	    #endregion Fields / Properties - Private (get / set)
		//##########################################################################################################

	    //------------------------------------------------------------------------------------------------------------------
		//===================================================|= MONO_EVENTS
		//------------------------------------------------------------------------------------------------------------------

		private void Awake()
        {   
            // Runs InitView so the UI is disabled before the presenter's payload handler first
            // fires.
            InitView();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
			// Removes both the payload handler and the close listener added in AddSubscribers.
			RemoveSubscribers();
        }

        //------------------------------------------------------------------------------------------------------------------
		//===================================================|= INIT
		//------------------------------------------------------------------------------------------------------------------

        private void InitView()
		{
            // Kept disabled until the bubble has opened.
            DisableUI();
	        AddSubscribers();
	        // Hidden until OnBubbleOpened shows it.
	        _closeButton.gameObject.SetActive(false);
		}
		
		//------------------------------------------------------------------------------------------------------------------
		//===================================================|= SUBSCRIPTION
		//------------------------------------------------------------------------------------------------------------------
		
		private void AddSubscribers()
		{
			// Calls OnTutorialPayload at once with the current value and again on each change, and
			// every call restarts InitTutorial.
			Presenter.TutorialPayload.AddListenerAndCallIt(OnTutorialPayload);
			_closeButton.onClick.AddListener(OnCloseButtonClicked);
	    }
		
		private void RemoveSubscribers()
		{
			Presenter.TutorialPayload.OnChange -= OnTutorialPayload;
			_closeButton.onClick.RemoveListener(OnCloseButtonClicked);
	    }
		
		//------------------------------------------------------------------------------------------------------------------
		//===================================================|= CALLBACKS (subscription)
		//------------------------------------------------------------------------------------------------------------------
		
		private void OnTutorialPayload(ITutorialPayload payload)
		{
			// The payload argument is ignored; InitTutorial reads the text key and entry side from
			// the presenter.
			InitTutorial();
		}
		
		//--------------------------------------------------------------------------------------------------------------
		//===================================================|= TUTORIAL LOGIC
		//--------------------------------------------------------------------------------------------------------------

		private void InitTutorial()
		{
		    SetText(Translate(Presenter.TextKey));

		    var animationCommandExecutor = GetComponent<AnimationCommandExecutor>();
		    // On failure a warning is logged and the presenter is told the view could not load; no
		    // enter animation plays.
		    animationCommandExecutor.CashmanInstantiated.Then(PrepareCashmanEntrance).Fail(OnCashmanInstantiationFail);
		}

        private void OnCashmanInstantiationFail(Exception exception)
        {
            Log.Warn(this, "Cashman didn't instantiate > Ex: {0} > Msg: {1}", exception.GetType(), exception.Message );
            Presenter.ReportViewLoadFailed();
        }

		private void PrepareCashmanEntrance(GameObject cashmanGameObject)
		{
		    _cashmanGameObject = cashmanGameObject;
		    // The component must exist before TriggerEnterAnimation sets a trigger on it.
		    AddCashmanTutorialAnimationEventSystem();

		    TriggerEnterAnimation();
		}

		private void TriggerEnterAnimation()
		{
		    // Exactly one bubble corner is shown, on the same side the character enters from.
		    _textBubbleCorenerLeft.enabled = Presenter.IsCashmanEnterLeft;
		    _textBubbleCornerRight.enabled = !Presenter.IsCashmanEnterLeft;

		    var animationTrigger = Presenter.IsCashmanEnterLeft ? TutorialTriggers.EnterLeft : TutorialTriggers.EnterRight;
		    _cashmanAnimationEventSystem.SetAnimationTriggerAndEventCallback(animationTrigger, OnCharacterEnterComplete);

		    // The tween reads and writes the overlay color through these lambdas. It is created
		    // here, and the close button only becomes active after the bubble opens, so closing
		    // always finds it set.
		    _colorTweener = new ColorTweener(_darkenOverlayTweenStartColor, 
		        _darkenOverlayTweenEndColor,
		        () => { return _darkenOverlay.color; },
		        (Color color) => { _darkenOverlay.color = color; },
		        _darkenTweenDuration); 
            _colorTweener.SetEase(_fadeAnimationCurve);
        }

		//--------------------------------------------------------------------------------------------------------------
		//===================================================|= CLOSING LOGIC
		//--------------------------------------------------------------------------------------------------------------

		private void CloseTutorial()
		{
            // Blocks a second close while the exit animations run.
            _closeButton.interactable = false;
            TriggerCloseAnimation();
		}

		private void TriggerCloseAnimation()
		{
			// Plays the overlay color tween backwards.
			_colorTweener.Reverse();
		    _colorTweener.OnComplete.Then(OnFadeOutComplete);
		    _cashmanAnimationEventSystem.SetAnimationTriggerAndEventCallback(TutorialTriggers.Exit, OnCashmanExited);
		    UIAnimationEventSystem.SetAnimationTriggerAndEventCallback(TutorialTriggers.Exit, OnBubbleClosed);
		}
        
        #region Cashman Animation Events

        private void AddCashmanTutorialAnimationEventSystem()
        {
            _cashmanAnimationEventSystem = _cashmanGameObject.AddComponent<TutorialAnimationEventSystem>();
        }

        #endregion //Cashman Animation Events

        private void SetText(string text)
        {
            _messageText.text = text;
        }

        //--------------------------------------------------------------------------------------------------------------
        //===================================================|= CALLBACKS (user-interactions)
        //--------------------------------------------------------------------------------------------------------------

        private void OnCloseButtonClicked()
        {
            CloseTutorial();
        }

        private void OnCharacterEnterComplete()
        {
            UIAnimationEventSystem.SetAnimationTriggerAndEventCallback(TutorialTriggers.BubbleOpen, OnBubbleOpened);
        }

        private void OnBubbleOpened()
        {
            EnableUI();
            _closeButton.gameObject.SetActive(true);
            _closeButton.interactable = true;
            _tapToContinueObject.SetActive(true);
        }

        private void OnFadeOutComplete()
        {
            _isFadeOutComplete = true;
            EvaluateCloseAnimationsCompleted();
        }

        private void OnCashmanExited()
        {
            _isCashmanOffscreen = true;
            EvaluateCloseAnimationsCompleted();
        }

		private void OnBubbleClosed()
		{
			_isBubbleClosed = true;
		    // The tap prompt is hidden as soon as the bubble has closed.
		    _tapToContinueObject.SetActive(false);
			EvaluateCloseAnimationsCompleted();
		}

		private void EvaluateCloseAnimationsCompleted()
		{
			// Finish order does not matter. If the fade ends first, then the bubble, then the
			// character, only the character's callback sees all three flags true and closes the
			// presenter.
			if (_isBubbleClosed && _isCashmanOffscreen && _isFadeOutComplete) {
				Presenter.Close();
			}
		}
    }
}
