/*
 * Connects the presenter's multiplier data to the bar animation. In Awake it reads the current
 * multiplier to work out the achieved level and starting fill, then starts the sequencer's drain
 * sequence with those values. It also loads optional behaviour prefabs that attach to the
 * sequencer. The sequencer's mark events are forwarded to the label displayer. When the sequence
 * completes, the sequencer is disposed and released, and every later use checks for that.
 */
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.CashmanRewards.Views.RewardMultiplier.Behaviours;
using SelneTia.JalraTo.CashmanRewards.Views.RewardMultiplier.Components;
using SelneTia.JalraTo.Core.Animations;
using SelneTia.JalraTo.Core.Fx;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace JalraTo.CashmanRewards.Views.RewardMultiplier
{
    [RequireComponent(typeof(RewardsMultiplierPresenter))]
    [RequireComponent(typeof(GameObjectIndentifier))]
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(RewardSequencer))]
    [RequireComponent(typeof(MultiplierBarValuesDisplayer))]
    public class RewardMultiplierView : ViewBehaviour<RewardsMultiplierPresenter>, IExitStateHandler
    {
        [SerializeField]
        private OneShotParticleEmitter _magicParticleSystem;
        
        [SerializeField]
        private Transform _behaviourGameObjectsContainer;

        private float _initialFillPercent;
        private int _multiplierLevelIndex;
        private MultiplierBarValuesDisplayer _multiplierValuesDisplayer;

        private RewardSequencer _rewardSequencer;

        private void Awake()
        {
            _rewardSequencer = GetComponent<RewardSequencer>();
            // PlayFillSound removes itself once it runs, so the fill sound plays only once.
            _rewardSequencer.OnFillStart += PlayFillSound;
            _multiplierValuesDisplayer = GetComponent<MultiplierBarValuesDisplayer>();

            // InitializeMultiplierBar reads _multiplierLevelIndex and _initialFillPercent, and
            // only OnRewardMultiplierUpdated sets them, so the listener is registered before it.
            Presenter.RewardMultiplierInfo.AddListenerAndCallIt(OnRewardMultiplierUpdated);
            InitializeMultiplierBar(Presenter.MultiplierViewInitializePayload);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Presenter.RewardMultiplierInfo.OnChange -= OnRewardMultiplierUpdated;
        }

        protected virtual void OnRewardMultiplierUpdated(IRewardMultiplierInfo multiplier)
        {
            // The handler unsubscribes first, so the scale and listeners are set up once. Later
            // multiplier changes are ignored.
            Presenter.RewardMultiplierInfo.OnChange -= OnRewardMultiplierUpdated;
            _multiplierValuesDisplayer.GenerateScale(Presenter.MultiplierLevels);

            // FindIndex returns -1 when no level has a matching multiplier.
            _multiplierLevelIndex = Presenter.MultiplierLevels.FindIndex(level =>
            {
                return level.Multiplier == multiplier.Multiplier;
            });

            _initialFillPercent = _rewardSequencer.CalculateStartingFillPercent(multiplier, Presenter.MultiplierLevels, _multiplierLevelIndex);
            InitSeqencer();
        }

        private void InitSeqencer()
        {
            AddRewardListners();
        }

        private void InitializeMultiplierBar(IMultiplierInitializePayload multiplierInitializePayload)
        {
            var goIdentifier = GetComponent<GameObjectIndentifier>();
            goIdentifier.GameObjectIdentifier = multiplierInitializePayload.GameObjectId;

            // The drain animation runs only if the payload asks for it and the presenter reports
            // an animation is required.
            _rewardSequencer.BeginPowerDrainSequence(_multiplierLevelIndex, _initialFillPercent, multiplierInitializePayload.WillAnimationDrain && Presenter.MultiplierAnimationRequired);

            // The behaviour prefab list is optional; null skips it.
            if (multiplierInitializePayload.MultiplierBarBehaviourPrefabsPaths != null)
            {
                CreateMultiplierBarBehaviours(multiplierInitializePayload.MultiplierBarBehaviourPrefabsPaths);
            }
        }

        private void CreateMultiplierBarBehaviours(string[] multiplierBarBehaviourPrefabsPaths)
        {
            foreach (var prefabPath in multiplierBarBehaviourPrefabsPaths)
            {
                // A path with no asset is logged and skipped, and the remaining paths are still
                // processed.
                if (Presenter.AssetModel.AssetExists(prefabPath))
                {
                    // Loading is asynchronous, so behaviours are attached after Awake returns,
                    // each in the order its load completes.
                    Presenter.AssetModel.LoadAsset<GameObject>(prefabPath).Then(behaviourPrefab =>
                    {
                        var goInstance = Instantiator.Instantiate(behaviourPrefab, Vector3.zero, Quaternion.identity);
                        // Parented without keeping world position, so the instance takes its
                        // layout from the container.
                        goInstance.transform.SetParent(_behaviourGameObjectsContainer, false);

                        var behaviourComponent = goInstance.GetComponent<IMultiplierBarBehaviour>();
                        // Each behaviour gets the same sequencer this view drives.
                        behaviourComponent.Initialize(_rewardSequencer);
                        
                    }).Fail((exception) => {
                        Log.Error(this, exception.Message);
                    });
                }
                else
                {
                    Log.Warn(this, "Multiplier Bar Behaviour Prefab " + prefabPath + " does not exists");
                }
            }
        }

        private void AddRewardListners()
        {
            // The sequencer's level index reaches AnimateMark unchanged, and AnimateMark converts
            // it to a mark position itself.
            _rewardSequencer.DoAnimateMark += _multiplierValuesDisplayer.AnimateMark;
            _rewardSequencer.SequenceComplete += SequenceComplete;
        }

        private void DestroySequencer()
        {
            _rewardSequencer.Dispose();
            // Clearing the field marks the sequencer as gone, and OnExitState checks for that.
            _rewardSequencer = null;
        }

        private void SequenceComplete()
        {
            DestroySequencer();
        }

        public void SpawnMagicParticles()
        {
            _magicParticleSystem.SpawnParticles();
        }

        public void AnimateMultiplierLabels()
        {
            // Marks every level up to the reached index as achieved and the reached level as
            // current.
            _multiplierValuesDisplayer.AchievedLevelIndex = _multiplierLevelIndex;
        }

        void PlayFillSound()
        {
            _rewardSequencer.OnFillStart -= PlayFillSound;
            PlayClip("audio/Cashman Rewards Multiplier All", 1f);
        }

        public void OnExitState()
        {
            if (_rewardSequencer != null)
            {
                _rewardSequencer.OnFillStart -= PlayFillSound;
            }

            // The looping fill sound is stopped when the state is left, whether or not it ever
            // started.
            StopClip("audio/Cashman Rewards Multiplier All", 0.5f);
        }
    }
}
