/*
 * Builds and drives the column of multiplier labels beside the reward bar. GenerateScale must run
 * first: it stores the levels, translates one label per level and instantiates one mark per level.
 * Marks are created from the highest level down, so list position and level index run in opposite
 * directions, and every later call converts between the two. AnimateMark pulses one mark and plays
 * a sound whose pitch rises with the level. AchievedLevelIndex restyles all marks at once.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Views;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardMultiplier.Components
{
    public class MultiplierBarValuesDisplayer : BasicViewBehaviour
    {
        [SerializeField]
        private Transform _levelsContainer;

        [SerializeField]
        private GameObject _multiplierValuePrefab;

        /// <summary>
        /// Highest level index, not the level count; for five levels this is 4, and for an empty
        /// list it is -1, so no marks are created.
        /// </summary>
        private int _numLevels;
        private List<MultiplierValueView> _marks;
        private List<CashmanRewardMultiplierLevel> _multiplierLevels;

        public void GenerateScale(List<CashmanRewardMultiplierLevel> multiplierLevels)
        {
            _multiplierLevels = multiplierLevels;

            _numLevels = multiplierLevels.Count - 1;
            GenerateScaleMarkup(GenerateScaleMarkupText());
        }

        private List<string> GenerateScaleMarkupText()
        {
            var labels = new List<string>();
            for (var level = 0; level < _multiplierLevels.Count; level++)
            {
                var reward = _multiplierLevels[level];
                // Labels are stored in ascending level order, so labels[level] in
                // GenerateScaleMarkup picks the label for that level directly.
                labels.Add(Translate(TranslationKeys.CASHMAN_REWARDS_MULTIPLIER_ENTRY_LABEL, reward.Multiplier.ToString()));
            }

            return labels;
        }

        private void GenerateScaleMarkup(List<string> labels)
        {
            _marks = new List<MultiplierValueView>();

            // Counts down so the top level is instantiated first and lands at _marks[0], above the
            // others in the container's layout order.
            for (var level = _numLevels; level >= 0; level--)
            {
                var inst = Instantiator.Instantiate(_multiplierValuePrefab);

                if (inst == null)
                {
                    throw new Exception(this + " Could not instantiate multiplierValuePrefab");
                }

                var mark = inst.GetComponent<MultiplierValueView>();
                _marks.Add(mark);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the new parent.
                mark.transform.SetParent(_levelsContainer, false);
                // Every mark except the top one shows its spacer.
                mark.DisplaySpacer = (level != _numLevels);
                mark.Label = labels[level];
            }
        }

        public void AnimateMark(int markIndex)
        {
            // Converts a level index into a list position; with _numLevels 4, level 1 is at
            // _marks[3]. Indexes outside the list are ignored.
            var i = _numLevels - markIndex;

            if (i < 0 || i >= _marks.Count)
                return;

            var mark = _marks[i];

            mark.Animator.Play("Trigger");
            // Pitch climbs from 1 at level 0 to 1.5 at the top level; with _numLevels 4 and
            // markIndex 2 it is 1 + 2 / 8 = 1.25.
            var newPitch = 1f + ((markIndex / (_numLevels * 2f)));
            DoPitchedSound("audio/Cashman Rewards Multiplier", newPitch);
        }

        private void DoPitchedSound(string soundName, float pitch)
        {
            var snd = PlayClip(soundName, 0f);
            snd.pitch = pitch;
        }

        public int AchievedLevelIndex
        {
            set
            {
                for (var i = 0; i < _marks.Count; i++)
                {
                    var achieved = (value >= i);
                    var current = (value == i);
                    // i is a level index, so Count - i - 1 finds its mark; with value 2, levels 0
                    // to 2 are achieved and only level 2 is current.
                    _marks[_marks.Count - i - 1].SetStatus(achieved, current);
                }
            }
        }
    }
}
