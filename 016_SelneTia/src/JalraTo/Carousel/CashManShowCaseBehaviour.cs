/*
 * Carousel behaviour whose Configure hands itself to a CashManShowCaseConfigurator on the same
 * GameObject. The configurator is found lazily unless one was assigned, and Configure does nothing
 * when none exists.
 */
using SelneTia.JalraTo.Carousel.Generic;

namespace SelneTia.JalraTo.Carousel
{
    public class CashManShowCaseBehaviour : ShowCaseBehaviour<CashManSlotMediator, CashManCarouselSlotTile, CashManCarouselBaseTileView>
    {
        private CashManShowCaseConfigurator _showCaseConfigurator;

        public CashManShowCaseConfigurator ShowCaseConfigurator
        {
            get
            {
                if (_showCaseConfigurator == null)
                {
                    _showCaseConfigurator = gameObject.GetComponent<CashManShowCaseConfigurator>();
                }
                return _showCaseConfigurator;
            }
            set
            {
                _showCaseConfigurator = value;
            }
        }

        public override void Configure()
        {
            // With no configurator, the showcase is left as it is.
            if (ShowCaseConfigurator != null)
            {
                ShowCaseConfigurator.Configure(this);
            }
        }
    }
}
