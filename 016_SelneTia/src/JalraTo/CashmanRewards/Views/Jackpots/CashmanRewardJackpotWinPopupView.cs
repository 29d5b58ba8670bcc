/*
 * Shows a jackpot win popup built from two prefabs whose paths arrive in an initialization
 * payload: a reward model and a jackpot UI. Awake wires the load callbacks and the collect button.
 * OnInitializeState queues both loads on the sibling GameObjectLoader, and the entry animation is
 * triggered only after the loader reports the whole queue finished. The model callback tags the
 * model, moves its particle renderers to the message overlay sorting layer and swaps in two
 * animator controllers loaded by path. The UI callback hands the reward text to the base class.
 * Collecting closes the popup and stops the second jackpot audio layer that PlayJackpotSound
 * started.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.UI;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.JalraTo.CashmanRewards.Presenters.Jackpots;
using SelneTia.JalraTo.Mvp.Presenters.Rewards.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.StateMachine.Impl;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using SelneTia.JalraTo.Audio;
using Animator = UnityEngine.Animator;
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Rewards.Components;
using SelneTia.JalraTo.Utilities;

namespace SelneTia.JalraTo.CashmanRewards.Views.Jackpots
{
    [RequireComponent(typeof(GameObjectLoader))]
    public class CashmanRewardJackpotWinPopupView :  AbstractCashmanRewardWinView<CashmanRewardJackpotPopupPresenter>, IInitializeStateHandler<ICashmanRewardJackpotInitializer>
    {
        /// <summary>
        /// Animator trigger names. TriggerCollect is also what ExitMultiplierStateTriggerName
        /// returns to the base class.
        /// </summary>
        private const string TriggerToEntry = "ToEntry";
        private const string TriggerCollect = "ToCollect";
        private const string TriggerClose = "ToClose";

        [SerializeField]
        private GameObject _rewardModelContainer = null;

        [SerializeField]
        private GameObject _jackpotUiContainer = null;

        [SerializeField]
        private Button _collectButton = null;

        /// <summary>
        /// Each callback is passed to one load request; their listeners are attached in Awake so
        /// they are in place before OnInitializeState starts any load.
        /// </summary>
        private LoadedCallback _rewardModelLoadedCallback = new LoadedCallback();
        private LoadedCallback _jackpotUiLoadedCallback = new LoadedCallback();

        private GameObjectLoader _gameObjectLoader;
        private GameObject _rewardModelGameObject;
        private ICashmanRewardJackpotInitializer _payload;

        protected override string ExitMultiplierStateTriggerName => TriggerCollect;

        #region Unity Callbacks

        protected override void Awake()
        {
            base.Awake();
            _rewardModelLoadedCallback.AddListener(OnModelLoaded);
            _jackpotUiLoadedCallback.AddListener(OnJackpotUiLoaded);
            _collectButton.onClick.AddListener(OnCollectButtonClicked);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _gameObjectLoader.QueueLoadedCallback.RemoveListener(OnQueueLoadingCompleted);
            _rewardModelLoadedCallback.RemoveListener(OnModelLoaded);
            _jackpotUiLoadedCallback.RemoveListener(OnJackpotUiLoaded);
            _collectButton.onClick.RemoveListener(OnCollectButtonClicked);
        }

        #endregion

        #region  IInitializeStateHandler

        public void OnInitializeState(ICashmanRewardJackpotInitializer payload)
        {
            // RequireComponent on the class guarantees a GameObjectLoader on this object.
            _gameObjectLoader = GetComponent<GameObjectLoader>();

            // The payload must be stored before Load, because OnModelLoaded reads the two animator
            // paths from it.
            _payload = payload;
            _gameObjectLoader.AddRequest(new GameObjectLoadRequest(payload.ModelPrefabPath, _rewardModelContainer, _rewardModelLoadedCallback));
            _gameObjectLoader.AddRequest(new GameObjectLoadRequest(payload.JackpotUiPrefabPath, _jackpotUiContainer, _jackpotUiLoadedCallback));

            // The queue callback fires after both requests, so TriggerToEntry runs only once the
            // model and the UI both exist.
            _gameObjectLoader.QueueLoadedCallback.AddListener(OnQueueLoadingCompleted);
            _gameObjectLoader.Load();
        }

        private void OnQueueLoadingCompleted()
        {
            Animator.SetTrigger(TriggerToEntry);
        }

        private void OnModelLoaded(GameObject rewardModelGameObject)
        {
            var rewardModelView = rewardModelGameObject.GetComponent<RewardModelView>();

            rewardModelGameObject.AddComponent<GameObjectIndentifier>().GameObjectIdentifier =
                "CashmanRewardJackpotModel";

            var particles = new List<ParticleSystemRenderer>(rewardModelGameObject.GetComponentsInChildren<ParticleSystemRenderer>());
            particles.ForEach((particleSystemRenderer) =>
            {
                // Every particle renderer under the model is moved to the message overlay sorting
                // layer.
                particleSystemRenderer.sortingLayerName = OverlayLayer.Message.Name;
            });

            // Both controllers load independently. On failure the error is logged as fatal and
            // that animator is left unassigned by this code.
            AssetModel.LoadAsset<RuntimeAnimatorController>(_payload.RewardAnimatorPath).Then(animator =>
            {
                rewardModelGameObject.GetComponent<Animator>().runtimeAnimatorController = animator;
            }).Fail(exception =>
            {
                Log.Fatal(this, "Failed to load custom animator for reward model in CashmanRewardJackpotWinPopupView");
            });

            AssetModel.LoadAsset<RuntimeAnimatorController>(_payload.RewardModelMeshAnimatorPath).Then(animator =>
            {
                rewardModelView.MeshAnimator.runtimeAnimatorController = animator;
            }).Fail(exception =>
            {
                Log.Fatal(this, "Failed to load custom animator for reward model MESH in CashmanRewardJackpotWinPopupView");
            });
        }

        private void OnJackpotUiLoaded(GameObject uiGameObject)
        {
            RewardText = uiGameObject.GetComponent<CashmanRewardJackpotWonUiView>().RewardText;
            // The displayed reward starts at "0" as soon as the text reference is known.
            RewardText.text = "0";
        }

        private void OnCollectButtonClicked()
        {
            // The button is disabled first so further clicks cannot fire the close trigger again.
            _collectButton.interactable = false;
            Animator.SetTrigger(TriggerClose);
            StopClip("audio/Cashman Rewards Collection Jackpot Layer 2");
        }

        /// <summary>
        /// This is being used by the Animation Event Resolver to play the sounds for a <see cref="CashmanRewardJackpotModel"/>.
        /// </summary>
        public void PlayJackpotSound()
        {
            var layer1 = PlayClip("audio/Cashman Rewards Collection Jackpot Layer 1");
            var layer2 = PlayClip("audio/Cashman Rewards Collection Jackpot Layer 2", 0, true);

            // PlayClip has already started layer 2, so it is stopped and rescheduled on the DSP
            // clock to start when layer 1 ends. For example, with dspTime 100 and a 2.5 s layer 1
            // clip, layer 2 starts at 102.5.
            layer2.Stop();
            layer2.PlayScheduled(AudioSettings.dspTime + layer1.clip.length);
        }

        #endregion
    }
}
