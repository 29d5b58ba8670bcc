/*
 * Slot mediator for the lightning-link carousel slot. On each update while visible, it snaps its
 * background's vertices to a point found from the showcase transform. The snapper, the top bar
 * text and the position are read lazily from the mediator's GameObject and Transform. Vertex
 * modifiers added through AddVertexModifier are handed to the snapper so they move with it.
 */
using SelneTia.JalraTo.Carousel.Audio;
using SelneTia.JalraTo.Render;
using SelneTia.JalraTo.Views;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Carousel
{
    public class CashManLightningLinkSlotMediator : CashManSlotMediator
    {
        private const string TopBarTabTextName = "TopBarText";

        private Text _topBarText;
        private Vector3 _snapPoint;
        private VertexModifierSnapper _snapper;
        
        public CashManLightningLinkSlotMediator(CashmanMediatorVolumeSettings mediatorVolumeSettings) : base(mediatorVolumeSettings)
        {
            // Sets the mediator kind, which the base class uses as the key when looking up volume
            // data.
            Type = CashManSlotMediator.MediatorType.LightningLink;
        }

        public Text TopBarText
        {
            get
            {
                // A failed search leaves the field null, so the next read searches again.
                if(_topBarText == null)
                {
                    _topBarText = GetTopBarText();
                }
                return _topBarText;
            }
        }

        public Vector3 SnapPoint
        {
            get { return _snapPoint; }
            set { _snapPoint = value; }
        }

        public Vector3 Position
        {
            get
            {
                if (Transform != null)
                {
                    return Transform.position;
                }

                return Vector3.zero;
            }
        }

        private VertexModifierSnapper Snapper
        {
            get
            {
                if (_snapper == null)
                {
                    _snapper = GameObject.GetComponentInChildren<VertexModifierSnapper>();
                }
                return _snapper;
            }
        }

        public override string PositionalSoundClip
        {
            get { return "Lighting Link"; }
        }

        void SnapBackGroundToPosition(Vector3 position)
        {
            if (Snapper != null)
            {
                Snapper.SnapVertices(position);
            }
        }

        public Text GetTopBarText()
        {
            Text result = null;

            if (GameObject != null)
            {
                var componentsReferences = GameObject.GetComponentsInChildren<ComponentsReference>();

                if (componentsReferences != null && componentsReferences.Length > 0)
                {
                    // The first reference that holds a Text under the name TopBarText wins; if
                    // none does, null is returned.
                    foreach (var componentsReference in componentsReferences)
                    {
                        var topBarText = componentsReference.Get<Text>(TopBarTabTextName);

                        if (topBarText != null)
                        {
                            return topBarText;
                        }
                    }
                }
            }
            
            return result;
        }

        public void AddVertexModifier(Libraries.UIExtensions.UIVertexModifier vertexModifier)
        {
            if (Snapper != null)
            {
                // Duplicate modifiers are ignored, and nothing is stored when there is no snapper.
                if (Snapper.VerticesModifier.Contains(vertexModifier))
                {
                    return;
                }
                Snapper.VerticesModifier.Add(vertexModifier);
            }
        }

        public override void Update()
        {
            if (Transform != null && Visible)
            {
                var point = Position;
                // When no converged point is found, point keeps the mediator's own position.
                bool hasClosestPoint = GetClosestConvergedPoint(ref point, ShowCaseTransform);

                if (hasClosestPoint)
                {
                    // The found point keeps the mediator's height, so only its other coordinates
                    // follow the converged point. For example, a found point (3, 9, 0) with
                    // position y 2 snaps to (3, 2, 0).
                    point.y = Position.y;
                }

                SnapPoint = point;

                SnapBackGroundToPosition(SnapPoint);
            }
        }
    }
}
