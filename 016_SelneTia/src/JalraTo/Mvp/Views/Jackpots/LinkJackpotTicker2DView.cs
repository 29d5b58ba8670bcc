/*
 * Base ticker view for linked jackpots that holds a display type for subclasses and a slot
 * mediator. EnabledGfx shows or hides the mediator's GameObject together with the ticker graphics.
 */
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Presenters.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [RequireComponent(typeof(JackpotTickerPresenter))]
    public abstract class LinkJackpotTicker2DView : JackpotTicker2DView
    {
        protected LinkedJackpotDispayType DispayType;

        public CashManSlotMediator SlotMediator;

        public virtual void SetDisplayType(LinkedJackpotDispayType dispayType)
        {
            DispayType = dispayType;
        }

        protected override void EnabledGfx(bool value)
        {
            SetActive(SlotMediator.GameObject, value);
            base.EnabledGfx(value);
        }
    }
}
