/*
 * Extends the base vertex modifier collection for two references. It adds the right background
 * modifier of the first reference and the left background modifier of the second. It also exposes
 * the shared and tier text fields of the Liberty Link slot.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.Core.Audio;
using SelneTia.JalraTo.Core.Components.UI;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Views;
using TMPro;
using Libraries.UIExtensions;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    public class CashmanLibertyLinkSlotMediator : SnappedLinkSlotMediator
    {
        private const string SharedValueName = "SharedValue";
        private const string MajorValueName = "Tier0Value";
        
        /// <summary>
        /// Hashed keys for the two background vertex modifiers and for the "SharedValue" and
        /// "Tier0Value" text elements.
        /// </summary>
        private readonly int _vertexModifierBackgroundLeftID = Animator.StringToHash("VertexModifierBackgroundLeft");
        private readonly int _vertexModifierBackgroundRightID = Animator.StringToHash("VertexModifierBackgroundRight");
        private readonly int _sharedValueNameID = Animator.StringToHash(SharedValueName);
        private readonly int _majorValueNameID = Animator.StringToHash(MajorValueName);

        private CachedComponent<TextMeshProUGUI> _topBarValue = new CachedComponent<TextMeshProUGUI>();
        private CachedComponent<TextMeshProUGUI> _majorTopBarValue = new CachedComponent<TextMeshProUGUI>();

        public CashmanLibertyLinkSlotMediator(CashmanMediatorAudioSettings mediatorAudioSettings) : base(mediatorAudioSettings) {
            Type = CashManSlotMediator.MediatorType.LibertyLink;
        }

        public override void FillUIVertexModifiers(List<UIVertexModifier> list, ComponentsReference referenceA,
            ComponentsReference referenceB)
        {
            // Base entries are added first. The two background modifiers follow, right of
            // referenceA and then left of referenceB, added as Get returns them with no null
            // check.
            base.FillUIVertexModifiers(list, referenceA, referenceB);
            var modifier1 = referenceA.Get<UIVertexModifier>(_vertexModifierBackgroundRightID);
            var modifier2 = referenceB.Get<UIVertexModifier>(_vertexModifierBackgroundLeftID);
            
            list.Add(modifier1);
            list.Add(modifier2);
        }
        
        /// <summary>
        /// GetSharedValue and GetMajorValue each use their own CachedComponent for their name ID.
        /// </summary>
        public TextMeshProUGUI GetSharedValue()
        {
            return _topBarValue.GetValue(GameObject, _sharedValueNameID);
        }
        
        /// <summary>
        /// The major value comes from the "Tier0Value" element, not from the shared one.
        /// </summary>
        public TextMeshProUGUI GetMajorValue()
        {
            return _majorTopBarValue.GetValue(GameObject, _majorValueNameID);
        }
    }
}
