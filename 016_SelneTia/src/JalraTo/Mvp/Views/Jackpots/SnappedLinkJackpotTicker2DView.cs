/*
 * A linked jackpot ticker view that instantiates its jackpot graphics under this transform and
 * hands them to the snapped link slot mediator to add a vertex modifier. The mediator is
 * SlotMediator cast to SnappedLinkSlotMediator and cached once the cast is non-null.
 */
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [RequireComponent(typeof(JackpotTickerPresenter))]
    public abstract class SnappedLinkJackpotTicker2DView : LinkJackpotTicker2DView
    {
        private SnappedLinkSlotMediator _snappedLinkSlotMediator;

        public SnappedLinkSlotMediator SnappedLinkSlotMediator
        {
            get
            {
                if (_snappedLinkSlotMediator == null)
                {
                    _snappedLinkSlotMediator = SlotMediator as SnappedLinkSlotMediator;
                }

                return _snappedLinkSlotMediator;
            }
        }

        protected override void InstantiateJackpot()
        {
            CheckGFXToBeRemoved();
            _jackpotObject = Instantiator.Instantiate(JackpotPrefab);
            // Passing false keeps the prefab's local position, rotation and scale rather than its
            // world ones.
            _jackpotObject.transform.SetParent(transform, false);
            SnappedLinkSlotMediator.AddVertexModifier(_jackpotObject);
            GFXCreated(_jackpotObject);
        }
    }
}
