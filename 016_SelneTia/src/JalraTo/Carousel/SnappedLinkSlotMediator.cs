/*
 * Keeps the background sprites of adjacent carousel tiles joined at their seams. Each tile
 * registers a ComponentsReference through AddVertexModifier, keyed by its parent
 * CashManCarouselSlotTile. On each Update, while the transform exists and the mediator is visible,
 * every neighbouring pair of slots is visited. For each pair, the right vertex modifier of the
 * first tile and the left one of the second are gathered, a snap point is chosen, and the pair
 * goes to VertexModifierSnapper. A pair where either tile was never registered is skipped.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.Core.Components.UI;
using SelneTia.JalraTo.Render;
using SelneTia.JalraTo.Views;
using Libraries.UIExtensions;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Carousel
{
    public class SnappedLinkSlotMediator : CashManSlotMediator
    {
        /// <summary>
        /// The first reference registered for a tile stays; later registrations for the same tile
        /// are ignored.
        /// </summary>
        private readonly Dictionary<CashManCarouselSlotTile, ComponentsReference> _uiVertexModifierReferences =
            new Dictionary<CashManCarouselSlotTile, ComponentsReference>();

        /// <summary>
        /// Hashed names used as keys for ComponentsReference.Get, so each tile's container must
        /// expose modifiers under these two names.
        /// </summary>
        private readonly int _vertexModifierLeftID = Animator.StringToHash("VertexModifierLeft");
        private readonly int _vertexModifierRightID = Animator.StringToHash("VertexModifierRight");

        public SnappedLinkSlotMediator(CashmanMediatorAudioSettings mediatorAudioSettings) : base(mediatorAudioSettings)
        {
        }

        public Vector3 Position
        {
            get
            {
                if (Transform != null) return Transform.position;
                return Vector3.zero;
            }
        }

        public ComponentsReference GetReference(int slotNumber)
        {
            var slot = GetSlot(slotNumber);
            ComponentsReference reference = null;
            // A tile that was never registered leaves reference null, which makes the caller skip
            // that seam.
            _uiVertexModifierReferences.TryGetValue(slot, out reference);

            return reference;
        }

        /// <summary>
        /// This is virtual so a subclass can add more modifiers. The caller reads the list in
        /// consecutive pairs, so entries must come in twos, each pair sharing one snap point.
        /// </summary>
        public virtual void FillUIVertexModifiers(List<UIVertexModifier> list, ComponentsReference referenceA,
            ComponentsReference referenceB)
        {
            var modifierRight = referenceA.Get<UIVertexModifier>(_vertexModifierRightID);
            var modifierLeft = referenceB.Get<UIVertexModifier>(_vertexModifierLeftID);
            //Sprite Right needs to change is position first,before Left
            list.Add(modifierRight);
            list.Add(modifierLeft);
        }

        private void SnapBackGroundToPosition(int startSlot)
        {
            var startSlot_ = startSlot;
            var endSlot_ = startSlot + 1;

            var referenceA = GetReference(startSlot_);
            var referenceB = GetReference(endSlot_);
            
            // Both neighbours must be registered, otherwise this seam is left untouched this
            // frame.
            var canMove = referenceA != null && referenceB != null;

            if (!canMove) return;

            var vertexModifiers = new List<UIVertexModifier>();
            FillUIVertexModifiers(vertexModifiers, referenceA, referenceB);

            // An empty, one-element or odd-length list is dropped whole, since it cannot be split
            // into pairs.
            if (vertexModifiers.Count < 2 || vertexModifiers.Count % 2 != 0) return;

            var snapBackPosition = Position;

            // If a converged point is found, its result is kept but its height is forced back to
            // the mediator's y.
            canMove = GetClosestConvergedPoint(ref snapBackPosition, startSlot_, startSlot_ + 1, ShowCaseTransform);

            if (canMove)
            {
                snapBackPosition.y = Position.y;
            }
            else if (SlotsCount > 2)
            {
                // Used only when no converged point was found and there are more than two slots.
                // With exactly two slots the seam falls back to the mediator's own Position.
                snapBackPosition = GetSlotMediatorPoint(GetSlot(startSlot_), GetSlot(endSlot_));
                snapBackPosition.y = Position.y;
            }

            // Pairs are taken as indices (0,1), (2,3) and so on, and each pair is snapped to the
            // same position.
            for (var i = 0; i < vertexModifiers.Count; i += 2)
            {
                var modifierPair = new[] {vertexModifiers[i], vertexModifiers[i + 1]};
                SnapBackGroundToPosition(snapBackPosition, modifierPair);
            }
        }

        private void SnapBackGroundToPosition(Vector3 position, UIVertexModifier[] vertexModifiers)
        {
            VertexModifierSnapper.SnapVertices(position, vertexModifiers);
        }

        public void AddVertexModifier(GameObject vertexModifiersReferenceContainer)
        {
            // The container must sit under a slot tile; if it has no tile ancestor, the call does
            // nothing.
            var slot = vertexModifiersReferenceContainer.GetComponentInParent<CashManCarouselSlotTile>();

            if (slot != null)
            {
                ComponentsReference referenceSetter = null;
                if (!_uiVertexModifierReferences.TryGetValue(slot, out referenceSetter))
                {
                    referenceSetter = vertexModifiersReferenceContainer.GetComponent<ComponentsReference>();
                    _uiVertexModifierReferences.Add(slot, referenceSetter);
                }
            }
        }

        /// <summary>
        /// The showcase calls it after placing the tiles, so the seams follow the tiles' final positions
        /// for the frame.
        /// </summary>
        public override void Update()
        {
            // The loop stops one short of the count, because each step handles slot i and i+1;
            // with 4 slots it visits the pairs (0,1), (1,2) and (2,3).
            if (Transform != null && Visible)
                for (var i = 0; i < _slots.Count - 1; i++)
                    SnapBackGroundToPosition(i);
        }
    }
}
