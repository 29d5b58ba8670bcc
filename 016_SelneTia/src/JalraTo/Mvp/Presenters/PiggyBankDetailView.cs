/*
 * Runs the piggy bank detail screen. On entering its state it loads a UI prefab, a tap-hint prefab
 * and two animator controllers, chosen by orientation, then shows the UI, fires an opening trigger
 * and binds presenter texts to labels. Tapping the pig plays sounds and particles, locks further
 * taps for a quarter second and asks the presenter to raise excitement; presenter events then fire
 * numbered animator triggers or the explosion. The buy, collect and close buttons lock interaction
 * before handing control to the presenter, and listeners added while in the state are removed on
 * exit.
 */
using System;
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.StateMachine;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SelneTia.JalraTo.Core.SerializedCommands.Animation;
using Type = System.Type;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.Carousel.Generic;
using SelneTia.Framework.Utilities;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Audio;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class PiggyBankDetailView : CashmanViewBehaviour<PiggyBankDetailPresenter>, IEnterStateHandler
    {
        /// <summary>
        /// Holds the pig's materials, data and particles; level changes and tap effects go through
        /// it.
        /// </summary>
        [SerializeField] Piggy _pig;

        [SerializeField]
        Transform _uiContainerTransform;
        [SerializeField]
        AnimationCommandExecutor _animationCmdExecutor;
        [SerializeField]
        Animator _animator;

        [SerializeField]
        GameObject _piggyCharacter;
        [SerializeField]
        Animator _piggyAnimator;

        [SerializeField]
        ParticleSystem[] _sparkParticlesOnPiggy;

        [SerializeField]
        CoinBurst _coinBurst;

        [SerializeField]
        Transform _coinTarget;
        
        readonly string _uiGroupName = "Group";

        /// <summary>
        /// Hashed names used as keys for ComponentsReference lookups on the loaded prefabs, not as
        /// animator parameters.
        /// </summary>
        readonly int _closeButtonID = Animator.StringToHash("CloseButton");
        readonly int _buyButtonID = Animator.StringToHash("BuyButton");
        readonly int _ballanceTextID = Animator.StringToHash("BallanceText");
        readonly int _purchaseTextID = Animator.StringToHash("PurchaseText");
        readonly int _brokenPigBalanceTextID = Animator.StringToHash("BrokenPigBalanceText");
        readonly int _containerID = Animator.StringToHash("Container");
        readonly int _handID = Animator.StringToHash("Hand");
        readonly int _animatorID = Animator.StringToHash("Animator");
        readonly int _collectButtonID = Animator.StringToHash("CollectButton");
        readonly int _descriptionTextID = Animator.StringToHash("DescriptionText");
        readonly int _collectDescriptionTextID = Animator.StringToHash("CollectDescriptionText");

        Button _closeButton;
        Button _buyButton;
        Button _collectButton;
        TextMeshProUGUI _balanceText;
        TextMeshProUGUI _purchaseText;
        TextMeshProUGUI _brokenPigBalanceText;
        Transform _containerTransform;
        GameObject _ui;
        TextMeshProUGUI _descriptionText;
        TextMeshProUGUI _collectDescriptionText;


        long _piggyBankAward;

        GameObject _handContainerUI;


        /// <summary>
        /// Animator trigger names fired through ExecuteUITrigger; the tapped-stage name is a prefix
        /// that gets a two-digit level appended.
        /// </summary>
        [SerializeField]
        string _preloaderCompleteUITriggerName = "UI_LoadComplete";
        [SerializeField]
        string _tapBaseCmdNameUITriggerName = "UI_Tapped_Stage";
        [SerializeField]
        string _explodeUITriggerName = "UI_Explode";
        [SerializeField]
        string _resetUITriggerName = "UI_Exit";
        [SerializeField]
        string _returntoStandUITriggerName = "UI_ReturnToStand";
        [SerializeField]
        string _breakThePigUITriggerName = "UI_BreakThePig";

        /// <summary>
        /// Asset paths loaded in SetupUI; the portrait or landscape set is picked from
        /// ApplicationModel.IsApplicationInPortrait.
        /// </summary>
        [SerializeField]
        string _handPrefabPath = "ui/UI_TapThePig";
        [SerializeField]
        string _portraitAnimatorPath = "ui/PiggyUI_Controller_Portrait";
        [SerializeField]
        string _landscapeAnimatorPath = "ui/PiggyUI_Controller_Landscape";
        [SerializeField]
        string _portraitPiggyAnimatorPath = "ui/PiggyMesh_Controller_Portrait";
        [SerializeField]
        string _landscapePiggyAnimatorPath = "ui/PiggyMesh_Controller";
        [SerializeField]
        string _landscapeUIPrefabPath = "ui/Landscape_Group";
        [SerializeField]
        string _portraitUIPrefabPath = "ui/Portrait_Group";

        /// <summary>
        /// Shape the material flash that starts after each tap: a tween of _flashingTime seconds
        /// runs progress from 0 to 1 through _flashingCurve, scaled by _flashingMultiplier.
        /// </summary>
        [SerializeField]
        float _flashingTime = 10;
        [SerializeField]
        float _flashingMultiplier = 0.24f;
        [SerializeField]
        AnimationCurve _flashingCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

        /// <summary>
        /// Chooses, after the coin burst, between synchronizing and closing and returning the pig
        /// to its stand.
        /// </summary>
        bool _closeTheViewAfterBreakingThePiggy = true;
        /// <summary>
        /// Cleared for 0.25 seconds after each accepted tap so rapid taps are ignored.
        /// </summary>
        bool _tapOnPigEnabled = true;
        /// <summary>
        /// Raw flag; the buttons read it only through Interactable, which also requires
        /// UiEnabledAndStateActive.
        /// </summary>
        bool _interactable;

        /// <summary>
        /// Process in the current SetupUI group that OnLoaded dispatches; it is only added while
        /// payment is available.
        /// </summary>
        ProcessGroup.Process _catalogLoadProcess;

        /// <summary>
        /// Falls back to the component on this GameObject when the serialized reference is empty.
        /// </summary>
        public AnimationCommandExecutor AnimationCmdExecutor
        {
            get
            {
                if (_animationCmdExecutor == null)
                {
                    _animationCmdExecutor = GetComponent<AnimationCommandExecutor>();
                }
                return _animationCmdExecutor;
            }
        }

        /// <summary>
        /// Setting the flag refreshes all three buttons at once, so a lock or unlock reaches them
        /// immediately.
        /// </summary>
        bool Interactable
        {
            get
            {
                return _interactable && UiEnabledAndStateActive.Value;
            }
            set
            {
                _interactable = value;
                UpdateButtonsState();
            }
        }

        /// <summary>
        /// The pig reacts to taps only outside the quarter-second cooldown and only while the
        /// presenter reports payment as unavailable.
        /// </summary>
        public bool TapOnPigEnabled { get { return _tapOnPigEnabled && !Presenter.PaymentIsAvailable; } }


        public override void OnEnterState()
        {
            base.OnEnterState();
            // Passing true makes SetupUI load all prefabs and controllers; the later call from
            // ReturnToStand skips the loading.
            SetupUI(true);
        }

        /// <summary>
        /// Builds a ProcessGroup whose outcome runs LoadingCompleted. Each asynchronous load adds a
        /// process and either dispatches it from its callback or reports a failure, which the
        /// group's Fail handler only logs. With init false nothing is loaded, and only the
        /// presenter subscription and the catalog process are set up again.
        /// </summary>
        private void SetupUI(bool init = false)
        {
            string animatorControllerPath = _landscapeAnimatorPath;
            string piggyControllerPath = _landscapePiggyAnimatorPath;
            string uiPrefabPath = _landscapeUIPrefabPath;
            if (ApplicationModel.IsApplicationInPortrait)
            {
                uiPrefabPath = _portraitUIPrefabPath;

                animatorControllerPath = _portraitAnimatorPath;
                piggyControllerPath = _portraitPiggyAnimatorPath;
            }

            ProcessGroup processGroup = new ProcessGroup();

            processGroup.OutCome.Then(() =>
            {
                LoadingCompleted(init);
            })
             .Fail(exception =>
             {
                 Log.Warn(this, "Processes error " + exception);
             });

            if (init)
            {
                ProcessGroup.Process handPrefabLoadProcess = processGroup.Add();
                AssetModel.LoadAsset<GameObject>(_handPrefabPath).Then(prefabToLoad =>
                {
                    _handContainerUI = Instantiator.Instantiate(prefabToLoad, _uiContainerTransform);
                    var componentsReference = _handContainerUI.GetComponent<SelneTia.JalraTo.Views.ComponentsReference>();
                    var animator = componentsReference.Get<Animator>(_animatorID);
                    // The hand prefab's own animator gets its events pointed at this view as well.
                    ReasignEventToCmd(animator.runtimeAnimatorController);

                    handPrefabLoadProcess.OutCome.Dispatch();

                    // The hint hand is hidden when payment is unavailable.
                    if (!Presenter.PaymentIsAvailable)
                    {
                        _handContainerUI.SetActive(false);
                    }
                });

                ProcessGroup.Process UIToLoadProcess = processGroup.Add();
                AssetModel.LoadAsset<GameObject>(uiPrefabPath).Then(prefabToLoad =>
                {
                    _ui = Instantiator.Instantiate(prefabToLoad, _uiContainerTransform);
                    //deactivate the uigroup until the resoruces are loaded
                    if (_ui.gameObject.activeSelf)
                    {
                        _ui.SetActive(false);
                    }


                    _ui.name = _uiGroupName;

                    var componentsReference = _ui.GetComponent<SelneTia.JalraTo.Views.ComponentsReference>();
                    _closeButton = componentsReference.Get<Button>(_closeButtonID);
                    _closeButton.onClick.AddListener(OnCloseButton);
                    // The close button's parent starts hidden as soon as the UI is wired.
                    SetCloseButtonDisable();
                    _containerTransform = componentsReference.Get<Transform>(_containerID);
                    _buyButton = componentsReference.Get<Button>(_buyButtonID);
                    _buyButton.onClick.AddListener(OnBuyButton);
                    _balanceText = componentsReference.Get<TextMeshProUGUI>(_ballanceTextID);
                    _purchaseText = componentsReference.Get<TextMeshProUGUI>(_purchaseTextID);
                    _brokenPigBalanceText = componentsReference.Get<TextMeshProUGUI>(_brokenPigBalanceTextID);

                    _descriptionText = componentsReference.Get<TextMeshProUGUI>(_descriptionTextID);
                    _collectDescriptionText = componentsReference.Get<TextMeshProUGUI>(_collectDescriptionTextID);
                    _collectButton = componentsReference.Get<Button>(_collectButtonID);
                    _collectButton.onClick.AddListener(OnCollectButton);
                    UIToLoadProcess.OutCome.Dispatch();
                });

                ProcessGroup.Process UIAnimatorLoadProcess = processGroup.Add();
                AssetModel.LoadAsset<RuntimeAnimatorController>(animatorControllerPath).Then(resource =>
                {
                    // A null controller fails this process instead of dispatching it, so the group
                    // takes its Fail path.
                    if (resource != null)
                    {
                        _animator.runtimeAnimatorController = resource;
                        _animator.enabled = true;
                        ReasignEventToCmd(_animator.runtimeAnimatorController);
                        UIAnimatorLoadProcess.OutCome.Dispatch();
                    }
                    else
                    {
                        Log.Warn(this, "PiggyBank Animator is null please fix it BundlePath = {0}", animatorControllerPath);
                        UIAnimatorLoadProcess.OutCome.ReportFail(new Exception("PiggyBank Animator is null please fix it BundlePath"));
                    }

                });

                ProcessGroup.Process PiggyAnimatorLoadProcess = processGroup.Add();
                AssetModel.LoadAsset<RuntimeAnimatorController>(piggyControllerPath).Then(resource =>
                {
                    if (resource != null)
                    {
                        // The pig character is activated only once its controller has loaded.
                        _piggyCharacter.SetActive(true);
                        _piggyAnimator.runtimeAnimatorController = resource;
                        _piggyAnimator.enabled = true;
                        ReasignEventToCmd(_piggyAnimator.runtimeAnimatorController);
                        PiggyAnimatorLoadProcess.OutCome.Dispatch();
                    }
                    else
                    {
                        Log.Warn(this, "Piggy Animator is null please fix it BundlePath = {0}", piggyControllerPath);
                        PiggyAnimatorLoadProcess.OutCome.ReportFail(new Exception("Piggy Animator  is null please fix it BundlePath"));
                    }

                });
            }

            // OnLoaded delivers the award and completes the catalog process; it is unsubscribed in
            // OnExitState.
            Presenter.OnLoaded += OnLoaded;
            // With payment available the group also waits for the presenter's OnLoaded; otherwise
            // an already loaded hint hand is shown again.
            if (Presenter.PaymentIsAvailable)
            {
                _catalogLoadProcess = processGroup.Add();
            }
            else if (_handContainerUI != null)
            {
                _handContainerUI.SetActive(true);
            }

            processGroup.Init();
        }

        /// <summary>
        /// Points the object parameter of every animation event on the controller's clips at this
        /// view; events without a function name are logged as errors but still updated. The array
        /// is assigned back because AnimationClip.events returns a copy, so edits to that copy
        /// alone would not reach the clip.
        /// </summary>
        private void ReasignEventToCmd(RuntimeAnimatorController controller)
        {
            foreach (var clip in controller.animationClips)
            {
                var events = clip.events;
                foreach (var e in events)
                {
                    if (string.IsNullOrEmpty(e.functionName))
                    {
                        Log.Error(this, $"FunctionName null clip {clip.name} parameter {e.stringParameter} time {e.time}");
                    }
                    e.objectReferenceParameter = this;
                }
                clip.events = events;
            }
        }

        private void OnEnable()
        {
            Presenter.OnPiggyExitmentChanged += SetPiggyExcitmentLevel;
            Presenter.OnPiggyExplosion += SetPiggyExplosion;
        }

        private void OnDisable()
        {
            Presenter.OnPiggyExitmentChanged -= SetPiggyExcitmentLevel;
            Presenter.OnPiggyExplosion -= SetPiggyExplosion;
        }

        private void UpdateView()
        {
            SetPigLevel(Presenter.CurrentPigLevel);
            Presenter.CurrentPiggyBankBalance.AddListenerAndCallIt(SetBalanceText);
            Presenter.PiggyBankPurchaseText.AddListenerAndCallIt(SetPurchaseText);
            Presenter.DescriptionText.AddListenerAndCallIt(SetDescriptionText);
            Presenter.CollectDescriptionText.AddListenerAndCallIt(SetCollectDescriptionText);
        }

        /// <summary>
        /// Shows only the spark effect at the given index and hides the rest; the index is clamped
        /// to the array, and a negative index hides them all. Example with three effects: 0 shows
        /// the first, 4 is clamped to 2 and shows the last, and -1 hides every effect.
        /// </summary>
        private void ActivatePigSparkParticle(int pigLevel)
        {
            if (pigLevel >= 0)
            {
                var index = Mathf.Clamp(pigLevel, 0, _sparkParticlesOnPiggy.Length - 1);

                for (int i = 0; i < _sparkParticlesOnPiggy.Length; i++)
                {
                    ParticleSystem particle = _sparkParticlesOnPiggy[i];
                    if (i != index)
                    {
                        particle.gameObject.SetActive(false);
                    }
                    else
                    {
                        particle.gameObject.SetActive(true);
                        // Played only when not already playing, so repeated level updates do not
                        // restart the effect.
                        if (!particle.isPlaying)
                        {
                            particle.Play();
                        }
                    }
                }
            }
            else
            {
                foreach (ParticleSystem item in _sparkParticlesOnPiggy)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }

        private void PlaySound(string name)
        {
            CashmanAudioModel.PlayClip(name, 0.0f, false, AudioGroups.Sounds, 1.0f);
        }

        private void StopSound(string name)
        {
            CashmanAudioModel.StopClip(name);
        }

        private void SetPigLevel(int pigLevel)
        {
            UnityEngine.Debug.Log("SetPigLevel " + pigLevel);
            _pig.SetLevel(pigLevel);
            // Spark effects are indexed from zero while levels are offset by one, so level 1
            // lights the first effect and level 0 lights none.
            ActivatePigSparkParticle(pigLevel - 1);
        }

        public override void OnExitState()
        {
            base.OnExitState();

            // The buttons stay null when the UI prefab has not finished loading.
            if (_closeButton != null)
            {
                _closeButton.onClick.RemoveAllListeners();
            }

            if (_buyButton != null)
            {
                _buyButton.onClick.RemoveAllListeners();
            }

            Presenter.OnLoaded -= OnLoaded;
            // Flushing the observables drops the setters UpdateView added, so re-entering the
            // state does not stack them.
            Presenter.CurrentPiggyBankBalance.FlushListeners();
            Presenter.PiggyBankPurchaseText.FlushListeners();
            Presenter.DescriptionText.FlushListeners();
            Presenter.CollectDescriptionText.FlushListeners();
            StopSound("audio/MysteryGift_Atmosphere");
        }

        private void ExecuteUITrigger(string trigger)
        {
            _animator.ResetParametersAnimator(false);
            _animator.SetTrigger(trigger);
        }

        private void LoadingCompleted(bool init)
        {
            // _ui is instantiated inactive, so it is shown here, once the group has completed.
            if (_ui != null)
            {
                _ui.SetActive(true);
            }

            // Without payment the pig goes straight to the break-the-pig state with its close
            // button hidden; with payment, only the first load plays the load-complete trigger.
            if (!Presenter.PaymentIsAvailable)
            {
                _closeButton.gameObject.SetActive(false);
                ExecuteUITrigger(_breakThePigUITriggerName);
            }
            else if (init)
            {
                ExecuteUITrigger(_preloaderCompleteUITriggerName);
            }
            UpdateView();
        }

        /// <summary>
        /// Each accepted tap plays two sounds and spawns particles at the hit point. It then locks
        /// tapping until ActivateTapping runs 0.25 s later and destroys the tap effect after 1.5 s.
        /// Finally it tells the presenter to raise excitement, which comes back through
        /// OnPiggyExitmentChanged.
        /// </summary>
        public void PiggyHasbeenTapped(Generic3DCollisionTouchComponent.Touch3DInfo hit)
        {
            if (TapOnPigEnabled)
            {
                PlaySound("audio/Mystery Gift_MagicSparkle");
                PlaySound("audio/PigSnort01");

                _pig.ActivateParticles(hit.HitInfo);
                GameObject tapParticle = _pig.InstantiateTapParticles(hit.HitInfo);

                _tapOnPigEnabled = false;
                SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(CoroutineScheduler.ExecuteAfterSeconds(0.25f, ActivateTapping), CoroutineScheduler.CoroutineGroupType.AppGroup);

                SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(CoroutineScheduler.ExecuteAfterSeconds(1.5f, () =>
                {
                    // The effect may already have been destroyed with its scene, so it is checked
                    // with Unity's null test before Destroy.
                    if (tapParticle != null)
                    {
                        Destroy(tapParticle);
                    }
                }), CoroutineScheduler.CoroutineGroupType.AppGroup);
                Presenter.IncreasePiggyExcitment();
            }
        }

        private void StartFlashing()
        {
            // Tweens progress from 0 to 1 over _flashingTime seconds, calling FlashingFunction on
            // each update.
            DOTween.To(FlashingFunction, 0, 1, _flashingTime);
        }

        private void FlashingFunction(float progress)
        {
            var multiplierValue = _flashingCurve.Evaluate(progress);
            // With the default linear curve and a multiplier of 0.24, progress 0.5 gives 0.5 *
            // 0.24 = 0.12, and the tween ends at 0.24; the clamp keeps steeper curves or larger
            // multipliers within 0..1.
            var lerpOffset = Mathf.Clamp01(multiplierValue * _flashingMultiplier);
            
            _pig.SetOffset(Presenter.CurrentPigLevel, lerpOffset);
        }

        private void ActivateTapping()
        {
            // Unity's overloaded null check catches a view destroyed during the 0.25-second delay.
            if (this != null)
            {
                StartFlashing();
                _tapOnPigEnabled = true;
            }
        }

        private void SetDescriptionText(string txt)
        {
            _descriptionText.text = txt;
        }

        private void SetCollectDescriptionText(string txt)
        {
            _collectDescriptionText.text = txt;
        }

        private void SetBalanceText(string txt)
        {
            _balanceText.text = txt;
            // The broken-pig label mirrors the balance text.
            SetBalanceOnCoinShower(txt);
        }

        private void SetPurchaseText(string txt)
        {
            _purchaseText.text = txt;
        }

        private void SetBalanceOnCoinShower(string txt)
        {
            _brokenPigBalanceText.text = txt;
        }

        private void SetPiggyExcitmentLevel(int level)
        {
            string trigger;
            // The level is formatted with two digits, so level 3 fires "UI_Tapped_Stage03" with
            // the default prefix.
            trigger = _tapBaseCmdNameUITriggerName + level.ToString("00");
            ExecuteUITrigger(trigger);
        }

        private void SetPiggyExplosion()
        {
            // The pig's collider is turned off so the exploded pig can no longer be hit by taps.
            _piggyCharacter.GetComponentInChildren<Collider>().enabled = false;

            ExecuteUITrigger(_explodeUITriggerName);
        }

        /// <summary>
        /// Each button is checked for null because the UI prefab may not be loaded yet.
        /// </summary>
        protected override void UpdateButtonsState()
        {
            base.UpdateButtonsState();

            if (_closeButton != null)
                _closeButton.interactable = Interactable;

            if (_buyButton != null)
                _buyButton.interactable = Interactable;

            if (_collectButton != null)
                _collectButton.interactable = Interactable;
        }

        //Presenter Events
        private void OnLoaded(long payload)
        {
            // A zero award unlocks the buttons; otherwise they keep their state. The catalog
            // process is dispatched either way, completing that part of the group.
            _piggyBankAward = payload;
            if (_piggyBankAward == 0)
            {
                Interactable = true;
            }
            _catalogLoadProcess.OutCome.Dispatch();
        }

        /// <summary>
        /// Locks the buttons, then bursts coins from the collect button to _coinTarget once the
        /// sound call returns; when the burst ends, the view either synchronizes and closes or
        /// returns the pig to its stand.
        /// </summary>
        void OnCollectButton()
        {
            Interactable = false;
            OnButtonClickPlaySoundWithCallback("audio/Coin Explosion",OnCollectButtonExecute);    
        }

        void OnCollectButtonExecute()
        {
            _coinBurst.Target = _coinTarget;
            _coinBurst.transform.position = _collectButton.transform.position;
            _coinBurst.Go(OnCoinBurstCallBack);
        }

        void OnCoinBurstCallBack()
        {
            if (_closeTheViewAfterBreakingThePiggy)
            {
                SyncronizeAndCloseTheView();
            }
            else
            {
                ReturnToStand();
            }
        }

        /// <summary>
        /// Asks the presenter to synchronize the piggy bank first and then the balance.
        /// </summary>
        void SyncronizeAndCloseTheView()
        {
            Presenter.SynchronizePiggyBank();
            Presenter.SyncronizeBalance();
        }

        /// <summary>
        /// Sends the pig back to its stand, synchronizes the piggy bank and runs SetupUI without
        /// init, so no assets reload and only the presenter hookup and catalog process are renewed.
        /// </summary>
        void ReturnToStand()
        {
            ExecuteUITrigger(_returntoStandUITriggerName);
            Presenter.SynchronizePiggyBank();
            SetupUI();
        }

        /// <summary>
        /// Locks the buttons and shrinks the container to zero over 0.4 s with a bounce; the
        /// purchase starts only when the tween completes.
        /// </summary>
        void OnBuyButton()
        {
            Interactable = false;
            _containerTransform
                .DOScale(Vector3.zero, 0.4f)
                .SetEase(Ease.OutBounce)
                .OnComplete(Presenter.BuyProduct);
        }

        /// <summary>
        /// Shows or hides the close button through its parent object, so anything grouped with it
        /// toggles too.
        /// </summary>
        private void SetCloseButtonEnable()
        {
            _closeButton.transform.parent.gameObject.SetActive(true);
        }

        private void SetCloseButtonDisable()
        {
            _closeButton.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Locks the buttons, then plays the click sound and hands closing to the presenter.
        /// </summary>
        void OnCloseButton()
        {
            Interactable = false;
            OnButtonClickPlaySoundWithCallback("audio/Button Click", Presenter.OnClose);
        }

        /// <summary>
        /// Plays the named clip through the base PlayClip and invokes the callback right after
        /// starting it.
        /// </summary>
        void OnButtonClickPlaySoundWithCallback(string audioClipName, System.Action callBackAfterSound)
        {
            var audioClip = PlayClip(audioClipName, 0.0f, false, AudioGroups.Sounds, 1.0f);
            var clipLength = audioClip.clip.length;
            
            callBackAfterSound();
        }
    }
}
