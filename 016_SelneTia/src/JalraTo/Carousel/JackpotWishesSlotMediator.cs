/*
 * Mediator for the jackpot-wishes carousel slot. It extends the snapped-link mediator with two
 * background vertex modifiers taken from the two references it is given, and with cached lookups
 * of the shared and major value texts. All component keys are Animator.StringToHash values of
 * fixed names.
 */
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.Core.Components.UI;
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Views;
using System.Collections.Generic;
using TMPro;
using Libraries.UIExtensions;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    public class JackpotWishesSlotMediator : SnappedLinkSlotMediator
    {
        /// <summary>
        /// Hashed names used as lookup keys in ComponentsReference.Get and
        /// CachedComponent.GetValue.
        /// </summary>
        private readonly int _vertexModifierBackgroundLeftID = Animator.StringToHash("VertexModifierBackgroundLeft");
        private readonly int _vertexModifierBackgroundRightID = Animator.StringToHash("VertexModifierBackgroundRight");

        private const string SharedValueName = "SharedValue";
        private readonly int _sharedValueNameID = Animator.StringToHash(SharedValueName);

        private const string MajorValueName = "Tier0Value";
        private readonly int _majorValueNameID = Animator.StringToHash(MajorValueName);

        /// <summary>
        /// Each getter below uses its own cache for the key it asks for.
        /// </summary>
        private CachedComponent<TextMeshProUGUI> _topBarValue = new CachedComponent<TextMeshProUGUI>();
        private CachedComponent<TextMeshProUGUI> _majorTopBarValue = new CachedComponent<TextMeshProUGUI>();

        public JackpotWishesSlotMediator(CashmanMediatorAudioSettings mediatorAudioSettings) : base(
            mediatorAudioSettings)
        {
            // Tags the mediator with its kind.
            Type = MediatorType.JackpotWishes;
        }

        public override void FillUIVertexModifiers(List<UIVertexModifier> list, ComponentsReference referenceA,
            ComponentsReference referenceB)
        {
            // The base modifiers come first, and the two backgrounds are appended after them.
            base.FillUIVertexModifiers(list, referenceA, referenceB);

            // The right-hand background is read from referenceA and the left-hand one from
            // referenceB, and they are added in that order.
            UIVertexModifier vertexModifierBackgroundRight = referenceA.Get<UIVertexModifier>(_vertexModifierBackgroundRightID);
            UIVertexModifier vertexModifierBackgroundLeft = referenceB.Get<UIVertexModifier>(_vertexModifierBackgroundLeftID);
            list.Add(vertexModifierBackgroundRight);
            list.Add(vertexModifierBackgroundLeft);
        }

        public TextMeshProUGUI GetSharedValue()
        {
            // Looks up the text under GameObject by the hashed "SharedValue" key and keeps it in
            // _topBarValue; GetMajorValue does the same with "Tier0Value" and its own cache.
            return _topBarValue.GetValue(GameObject, _sharedValueNameID, int.MaxValue);
        }

        public TextMeshProUGUI GetMajorValue()
        {
            return _majorTopBarValue.GetValue(GameObject, _majorValueNameID, int.MaxValue);
        }
    }
}
