/*
 * Drives camera transitions by firing Animator triggers named after the Triggers enum, and keeps
 * one callback per trigger. Animation events in the clips call the public AnimationEvent methods
 * by name, and each of these looks up and runs the stored callback. On devices where
 * DeviceInfo.NeedCameraFreeze is set, starting a transition first waits for
 * SnapShotComponent.DeactivateOnLayer. For four of the triggers, the callback also waits for
 * ActivateOnLayer(9) before it runs. Other animation events play transition sounds by clip name.
 */
using System;
using System.Collections.Generic;

using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Render;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.SerializedObject;
using SelneTia.Framework.Utilities;

using UnityEngine;

using Log=SelneTia.CyleBex.Core.Logging.Log;

namespace SelneTia.JalraTo.Views
{
    public class CameraAnimation : BasicViewBehaviour
    {
        /// <summary>
        /// Can be left unset in the inspector, because the Animator property then falls back to
        /// this object's Animator.
        /// </summary>
        [SerializeField] private Animator _animator;

        private readonly Dictionary<Triggers, Action>
            _events = new Dictionary<Triggers, Action>();

        public Animator Animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = GetComponent<Animator>();
                }
                return _animator;
            }
        }

        /// <summary>
        /// Stays null while no camera object is found, so each access searches again until one
        /// turns up.
        /// </summary>
        private SnapShotComponent _snapShotComponentChached;

        protected SnapShotComponent SnapShotComponent
        {
            get
            {
                if (_snapShotComponentChached == null)
                {
                    // Searches for the object with the tag that TagSettings gives for Camera3D,
                    // looks for a SnapShotComponent in its children, and adds one to the camera
                    // object itself if none exists.
                    var cameraObject = GameObject.FindGameObjectWithTag(AssetUtility.TagSettings.GetTagByName(TagSettings.Tag.Camera3D));
                    if (cameraObject!=null)
                    {
                        _snapShotComponentChached = cameraObject.GetComponentInChildren<SnapShotComponent>();
                        if (_snapShotComponentChached == null)
                        {
                            _snapShotComponentChached = cameraObject.AddComponent<SnapShotComponent>();
                        }
                    }
                    else {
                        Log.Warn(this, "didnt find camera3D gameobject with tag is null");
                    }
                }

                return _snapShotComponentChached;
            }
        }

        /// <summary>
        /// Seeds the dictionary with a null entry for every trigger, so the indexer in
        /// ActivateAnimation only replaces values and TryGetValue always finds the key.
        /// </summary>
        private void Awake()
        {
            foreach (Triggers triggerName in
                GenericExtensions.GetEnumValues<Triggers>())
            {
                _events.Add(triggerName, null);
            }
        }

        /// <summary>
        /// Member names are passed to Animator.SetTrigger through ToString, so each must match a
        /// trigger parameter in the Animator controller, and renaming one means renaming the
        /// parameter too.
        /// </summary>
        public enum Triggers
        {
            LobbyIntro,
            HighRollerIntro,
            LobbyToDailyWheel,
            DailyWheelToLobby,
            LobbyToCashmanRewards,
            CashmanRewardsToLobby,
            LobbyToGameInfo,
            GameInfoToLobby,
            LobbyToHighRoller,
            HighRollerToLobby,
            HighRollerToGameInfo,
            GameInfoToHighRoller,
            HighRollerToDailyWheel,
            DailyWheelToHighRoller,
            HighRollerToCashmanRewards,
            CashmanRewardsToHighRoller,
            LobbyInfo,
            HighRollerInfo,
            LobbyIdle,
            HighRollerIdle,
            TransitionLobbyToDailyWheel,
            TransitionHighRollerLobbyToDailyWheel,
            TransitionDailyWheelToLobby,
            TransitionHighRollerDailyWheelToLobby,
            TransitionLobbyToReward,
            TransitionHighRollerLobbyToReward,
            TransitionRewardOutToLobby,
            TransitionHighRollerRewardOutToLobby,
        }

        /// <summary>
        /// On freeze devices, both the trigger and the handler registration wait for
        /// DeactivateOnLayer's callback, and nothing happens at all if no SnapShotComponent can be
        /// found. Otherwise both take effect right away.
        /// </summary>
        public void SetAnimationTriggerAndEvent(Triggers triggerName, Action handler)
        {
            if (DeviceInfo.NeedCameraFreeze)
            {
                if (SnapShotComponent != null)
                {
                    SnapShotComponent.DeactivateOnLayer(() =>
                    {
                        ActivateAnimation(triggerName, handler);
                    });
                }
            }
            else
            {
                ActivateAnimation(triggerName, handler);
            }
        }

        private void ActivateAnimation(CameraAnimation.Triggers triggerName, Action handler)
        {
            Animator.SetTrigger(triggerName.ToString());
            // Replaces any earlier handler for this trigger. The handler is not cleared after it
            // runs, so a later event for the same trigger calls it again.
            _events[triggerName] = handler;
        }

        private bool CameraAnimationNeedLayerFreezeOnLowDevice(Triggers triggerName)
        {
            // These four triggers are the only ones whose callback waits for the layer to be
            // reactivated on freeze devices.
            if (triggerName == Triggers.LobbyIntro || triggerName == Triggers.HighRollerIntro || triggerName == Triggers.LobbyToHighRoller || triggerName == Triggers.HighRollerToLobby)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Example: on a freeze device, a LobbyToHighRoller event runs its handler only after
        /// ActivateOnLayer(9) reports back, while a LobbyToDailyWheel event runs it at once. When
        /// no handler is set, only a debug message is logged.
        /// </summary>
        private void AnimationEventCallBack(Triggers triggerName)
        {
            Action action;
            if (_events.TryGetValue(triggerName, out action) && action!=null)
            {
                if (DeviceInfo.NeedCameraFreeze && CameraAnimationNeedLayerFreezeOnLowDevice(triggerName))
                {
                    // With no SnapShotComponent on a freeze device, the handler for these four
                    // triggers is skipped.
                    if (SnapShotComponent!=null)
                    {
                        SnapShotComponent.ActivateOnLayer(9, ()=>
                        {
                            action();
                        });
                    }
                }
                else
                {
                    action();
                }
            }
            else
            {
                Log.Debug(this, string.Format("AnimationEvent CallBack from {0} has not been defined", triggerName.ToString()));
            }
        }

        /// <summary>
        /// Called by name from animation events, like every public AnimationEvent method here, so
        /// renaming one breaks its event. Not every method name matches its trigger: this one maps
        /// to LobbyIntro.
        /// </summary>
        public void AnimationEventCameraIntro()
        {
            AnimationEventCallBack(Triggers.LobbyIntro);
        }

        /// <summary>
        /// Maps to HighRollerIntro, although the method name differs.
        /// </summary>
        public void AnimationEventCameraHighLimitRoomIntro()
        {
            AnimationEventCallBack(Triggers.HighRollerIntro);
        }

        public void AnimationEventLobbyToDailyWheel()
        {
            AnimationEventCallBack(Triggers.LobbyToDailyWheel);
        }

        public void AnimationEventDailyWheelToLobby()
        {
            AnimationEventCallBack(Triggers.DailyWheelToLobby);
        }

        public void AnimationEventLobbyToCashmanRewards()
        {
            AnimationEventCallBack(Triggers.LobbyToCashmanRewards);
        }

        public void AnimationEventCashmanRewardsToLobby()
        {
            AnimationEventCallBack(Triggers.CashmanRewardsToLobby);
        }

        public void AnimationEventLobbyToGameInfo()
        {
            AnimationEventCallBack(Triggers.LobbyToGameInfo);
        }

        public void AnimationEventGameInfoToLobby()
        {
            AnimationEventCallBack(Triggers.GameInfoToLobby);
        }

        public void AnimationEventLobbyToHighRoller()
        {
            AnimationEventCallBack(Triggers.LobbyToHighRoller);
        }

        public void AnimationEventHighRollerToLobby()
        {
            AnimationEventCallBack(Triggers.HighRollerToLobby);
        }

        public void AnimationEventHighRollerToGameInfo()
        {
            AnimationEventCallBack(Triggers.HighRollerToGameInfo);
        }

        public void AnimationEventGameInfoToHighRoller()
        {
            AnimationEventCallBack(Triggers.GameInfoToHighRoller);
        }

        public void AnimationEventHighRollerToDailyWheel()
        {
            AnimationEventCallBack(Triggers.HighRollerToDailyWheel);
        }

        public void AnimationEventDailyWheelToHighRoller()
        {
            AnimationEventCallBack(Triggers.DailyWheelToHighRoller);
        }

        public void AnimationEventHighRollerToCashmanRewards()
        {
            AnimationEventCallBack(Triggers.HighRollerToCashmanRewards);
        }

        public void AnimationEventCashmanRewardsToHighRoller()
        {
            AnimationEventCallBack(Triggers.CashmanRewardsToHighRoller);
        }

        /// <summary>
        /// Plays the sound by clip name through the base class, with no callback lookup.
        /// </summary>
        public void AnimationEventPlayElevatorUpSound()
        {
            PlayClip("Transition To HLR");
        }

        public void AnimationEventPlayElevatorDownSound()
        {
            PlayClip("Transition From HLR");
        }

        public void AnimationEventPlayCashmanRewardsTransitionToSound()
        {
            PlayClip("CR Transition In 2");
        }

        public void AnimationEventPlayCashmanRewardsTransitionFromSound()
        {
            PlayClip("CR Transition Out 2");
        }
    }
}
