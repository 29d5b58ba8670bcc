/*
 * Builds a column of multiplier labels from the level list, and plays a mark's animation and a
 * pitched sound on request. GenerateScale stores the levels, translates one label per level and
 * instantiates one prefab per level under the container, from the highest level down. The mark
 * list is therefore in reverse level order. AnimateMark converts a level index back to that
 * reversed position before triggering it.
 */
namespace SelneTia.JalraTo.CashmanRewards.Views.Components
{
    using System;
    using Cashman.CashmanRewards.Models;
    using SelneTia.JalraTo.Mvp.Models.Rewards;
    using CashmanRewardMultiplierLevel = SelneTia.JalraTo.Mvp.Models.Rewards.CashmanRewardMultiplierLevel;
    using Framework.Mvp;
    using Mvp.Localization;
    using UnityEngine;
    using Framework.Utilities.HierarchyTraversal;
    using System.Collections.Generic;

    public class RewardMultiplierScaleText : BasicViewBehaviour
    {
        /// <summary>
        /// Index of the highest level, one less than the level count; an empty list gives -1, and
        /// the markup loop then adds nothing.
        /// </summary>
        private int _numLevels;
        private GameObject _multiplierValuePrefab;
        private Transform _levelsContainer;
        private List<GameObject> _marks;
        private List<CashmanRewardMultiplierLevel> _multiplierLevels;

        /// <summary>
        /// Must be called before GenerateScale, which instantiates the prefab into the container.
        /// </summary>
        public void Init(GameObject multiplierValuePrefab, Transform levelsContainer)
        {
            _multiplierValuePrefab = multiplierValuePrefab;
            _levelsContainer = levelsContainer;
        }

        public void GenerateScale(List<CashmanRewardMultiplierLevel> multiplierLevels)
        {
            _multiplierLevels = multiplierLevels;          
            _numLevels = multiplierLevels.Count - 1;
            GenerateScaleMarkup(GenerateScaleMarkupText());
        }
 
        private List<string> GenerateScaleMarkupText()
        {
            List<string> multiplierTexts = new List<string>();
            
            for(int i = 0; i < _multiplierLevels.Count; i++)
            {
                CashmanRewardMultiplierLevel level = _multiplierLevels[i];
                // Each label is the translated entry text filled in with the level's multiplier.
                multiplierTexts.Add(Translate(TranslationKeys.CASHMAN_REWARDS_MULTIPLIER_ENTRY_LABEL, level.Multiplier.ToString()));
            }
 
            return multiplierTexts;
        }

        private void GenerateScaleMarkup(List<string> labels)
        {
            _marks = new List<GameObject>();
            
            // Counts down, so the first mark added, and the first child of the container, is the
            // highest level; with four levels the marks list holds levels 3, 2, 1, 0.
            for (int i = _numLevels; i >= 0; i--)
            {
                GameObject multiplierValueGO = Instantiate(_multiplierValuePrefab);
                if (multiplierValueGO == null)
                {
                    throw new Exception(this + " Could not instantiate multiplierValuePrefab");
                }
                _marks.Add(multiplierValueGO);
                multiplierValueGO.transform.SetParent(_levelsContainer, false);
                multiplierValueGO.GetComponentInChildren<UnityEngine.UI.Text>().text = labels[i];
                // The first Image found in the mark is hidden only on the top mark.
                multiplierValueGO.GetComponentInChildren<UnityEngine.UI.Image>().gameObject.SetActive(i < _numLevels);
                
                // Only the top mark has its spacer element turned off.
                if (i == _numLevels)
                {
                    Transform spacerIndicator =  multiplierValueGO.transform.Search("Container_SpacerElement");
                    spacerIndicator.gameObject.SetActive(false);
                }
            }
        }

        public void AnimateMark(int markIndex)
        {
            // Reverses the index: with four levels, level 1 maps to marks[2]; indices outside the
            // list are ignored.
            int animationMarkIndex = _numLevels - markIndex;
            if (animationMarkIndex < 0 || animationMarkIndex >= _marks.Count)
            {
                return;
            }
            GameObject markGO = _marks[animationMarkIndex];
            Animator animator = markGO.GetComponent<Animator>();
            if (animator == null)
            {
                throw new Exception(this + " no Animator found on scale mark prefab");
            }
            animator.SetTrigger("TriggerAnimation");
            // Pitch rises with the level: with _numLevels at 3, mark 0 plays at 1.0 and mark 3 at
            // 1.5.
            float soundPitchFromMarkIndex = 1 + ((float)markIndex / (_numLevels * 2));
            DoPitchedSound("Cashman Rewards Multiplier", soundPitchFromMarkIndex);
        }

        private void DoPitchedSound(string soundName, float pitch)
        {
            // The pitch is set on the returned source after PlayClip returns.
            AudioSource cashmanRewardsMultiplierSound = PlayClip(soundName);
            cashmanRewardsMultiplierSound.pitch = pitch;
        }
    }
}
