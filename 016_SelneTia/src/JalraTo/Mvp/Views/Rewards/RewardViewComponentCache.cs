/*
 * Holds one instantiated reward popup per RewardType. CacheAsset fills the slot for a reward's
 * type, GetComponentView reads it back, and HideAllRewardViews deactivates the cached popups.
 * Slots start null and fill only as assets arrive.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    public class RewardViewComponentCache
    {
        private GameObject _coinReward;
        private GameObject _gamereward;
        private GameObject _hlrGameReward;
        private GameObject _hlrUnlockreward;
        private GameObject _betUnlockreward;

        /// <summary>
        /// Deactivates every cached popup except go. With the default null argument no slot
        /// matches, so all of them are hidden. Unity's null comparison also skips popups that were
        /// already destroyed.
        /// </summary>
        public void HideAllRewardViews(GameObject go = null)
        {
            if (_coinReward != null && go != _coinReward)
            {
                _coinReward.SetActive(false);
            }
            if (_gamereward != null && go != _gamereward)
            {
                _gamereward.SetActive(false);
            }
            if (_hlrGameReward != null && go != _hlrGameReward)
            {
                _hlrGameReward.SetActive(false);
            }
            if (_hlrUnlockreward != null && go != _hlrUnlockreward)
            {
                _hlrUnlockreward.SetActive(false);
            }
            if (_betUnlockreward != null && go != _betUnlockreward)
            {
                _betUnlockreward.SetActive(false);
            }
        }

        public GameObject GetComponentView(RewardType reward)
        {
            GameObject go;
            switch (reward)
            {
                case RewardType.COIN_REWARD:
                    go = _coinReward;
                    break;
                case RewardType.GAME_REWARD:
                    go = _gamereward;
                    break;
                case RewardType.HLR_GAME_REWARD:
                    go = _hlrGameReward;
                    break;
                case RewardType.HLR_UNLOCK_REWARD:
                    go = _hlrUnlockreward;
                    break;
                case RewardType.BET_UNLOCK_REWARD:
                    go = _betUnlockreward;
                    break;
                // Any type without a slot, such as NONE, throws here.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // A type whose slot has not been filled yet throws, so the asset must be cached before
            // its view is requested.
            if (go == null)
            {
                throw new Exception(this + " GetComponentView could not retrive a component view for type: "  + reward );
            }

            return go;
        }

        /// <summary>
        /// Keyed on reward.Type at call time, so a reward retyped to HLR_UNLOCK_REWARD fills that
        /// slot. A second asset of the same type overwrites the slot, and the earlier object is no
        /// longer tracked here.
        /// </summary>
        public void CacheAsset(Reward reward, GameObject rewardAsset)
        {
            switch (reward.Type)
            {
                case RewardType.COIN_REWARD:
                    _coinReward = rewardAsset;
                    break;
                case RewardType.GAME_REWARD:
                    _gamereward = rewardAsset;
                    break;
                case RewardType.HLR_GAME_REWARD:
                    _hlrGameReward = rewardAsset;
                    break;
                case RewardType.HLR_UNLOCK_REWARD:
                    _hlrUnlockreward = rewardAsset;
                    break;
                case RewardType.BET_UNLOCK_REWARD:
                    _betUnlockreward = rewardAsset;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
