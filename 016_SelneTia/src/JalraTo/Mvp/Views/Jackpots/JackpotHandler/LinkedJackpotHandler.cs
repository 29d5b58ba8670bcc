/*
 * Writes each in-game progressive tier's value and label into text components. These are found per
 * tier through DynamicTierPrefabReference objects, cached by tier id. Ids below zero are shared
 * tiers whose tags come from SharedLabels, and ids from zero up use "Tier" plus the number. In
 * Shared display type the loop index is shifted down by NumberOfJackpotShared, so the first tiers
 * land on shared tags; otherwise the index is the tier id. Labels are written on each pass until
 * one pass labels every tier; SetDisplayType clears both that flag and the cache.
 */
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Jackpots;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public class LinkedJackpotHandler<TextComponentType> : AbstractJackpotHandler<TextComponentType>
        where TextComponentType : Component
    {
        /// <summary>
        /// Filled lazily from PopulateSharedJackpotId the first time SharedLabels is read.
        /// </summary>
        private string[] _sharedLabels;

        private Dictionary<int, DynamicTierPrefabReference<TextComponentType>> _tiersPrefabReference =
            new Dictionary<int, DynamicTierPrefabReference<TextComponentType>>();

        protected LinkedJackpotDispayType DispayType;

        protected virtual int NumberOfJackpotShared => 1;

        protected virtual string[] PopulateSharedJackpotId()
        {
            return new[] {"Shared"};
        }

        public string[] SharedLabels
        {
            get
            {
                if (_sharedLabels == null)
                {
                    _sharedLabels = PopulateSharedJackpotId();
                }

                return _sharedLabels;
            }
        }

        /// <summary>
        /// The number is shifted into tier-id space. With one shared tier, the default 0 becomes
        /// -1, which is the "Shared" tag. With two, 0 becomes -2, which is "Grand". A null argument
        /// leaves that part to be found later by tag.
        /// </summary>
        public void SetLinkedJackpotText(TextComponentType value, TextComponentType label = default(TextComponentType), int number = 0)
        {
            var tier = GetTierReferences(number - NumberOfJackpotShared);

            if (value != null)
            {
                tier.SetValue(value);
            }

            if (label != null)
            {
                tier.SetLabel(label);
            }
        }

        /// <summary>
        /// Clearing the cache also drops any components set through SetLinkedJackpotText, so
        /// callers must call this before setting them.
        /// </summary>
        public void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            DispayType = dispayType;
            _labelsProcessed = false;
            _tiersPrefabReference.Clear();
        }

        protected DynamicTierPrefabReference<TextComponentType> GetTierReferences(int number)
        {
            DynamicTierPrefabReference<TextComponentType> reference = null;
            if (!_tiersPrefabReference.TryGetValue(number, out reference))
            {
                // The index maps -NumberOfJackpotShared..-1 onto 0..NumberOfJackpotShared-1. For
                // example, with two shared tiers, id -1 reads SharedLabels[1].
                if (number < 0) //< 0 is shared
                {
                    reference = new DynamicTierPrefabReference<TextComponentType>(
                        SharedLabels[number + NumberOfJackpotShared]);
                }
                else
                {
                    reference = new DynamicTierPrefabReference<TextComponentType>(number);
                }

                _tiersPrefabReference.Add(number, reference);
            }

            return reference;
        }

        protected override void OnResetComponentReference()
        {
            base.OnResetComponentReference();

            foreach (var dynamicTierPrefabReference in _tiersPrefabReference.Values)
            {
                dynamicTierPrefabReference.Reset();
            }
        }

        /// <summary>
        /// With one shared tier in Shared mode, index 0 becomes id -1 (Shared) and index 1 becomes
        /// id 0 (Tier0). In other modes, index 0 stays id 0.
        /// </summary>
        private int GetTierId(int number)
        {
            if (DispayType == LinkedJackpotDispayType.Shared)
            {
                number -= NumberOfJackpotShared;
            }

            return number;
        }

        public override void SetJackpotText(IJackpotGameDecorator jackpotGameDecorator, bool forceUpdate = false)
        {
            var decorators = jackpotGameDecorator.GetInGameProgressiveTiers();
            var i = 0;
            var labelsProcessed = 0;

            DynamicTierPrefabReference<TextComponentType> tierPrefabReference = null;
            TextComponentType value = null;
            foreach (var jackpotTierDecorator in decorators)
            {
                var tierID = GetTierId(i);
                tierPrefabReference = GetTierReferences(tierID);
                
                value = tierPrefabReference.GetValue(ComponentReference);
                // A tier whose value text is not found is skipped.
                if (value != null)
                {
                    SetTierValue(value, jackpotTierDecorator, jackpotGameDecorator.GameId, forceUpdate);
                }

                if (!_labelsProcessed)
                {
                    value = tierPrefabReference.GetLabel(ComponentReference);
                    if (value != null)
                    {
                        SetTierLabel(value, jackpotTierDecorator);
                        ++labelsProcessed;
                    }
                }

                ++i;
            }

            // The labels are marked done only when every tier got a label on this pass. With no
            // tiers, i is 0 and the flag is set at once.
            if (!_labelsProcessed && labelsProcessed >= i)
            {
                _labelsProcessed = true;
            }
        }
    }
}
