/*
 * Supplies the two choices the base showcase presenter leaves to subclasses: the placeholder's
 * high-roller carousel and the HighRollerRoom game category.
 */
using SelneTia.JalraTo.Carousel;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.View.GameShowCase
{
    public class GameShowCaseHiRollerPresenter : GameShowCasePresenter
    {
        protected override CashManShowCaseBehaviour GetShowCaseBehaviour(CarouselPlaceHolder placeHolder)
        {
            return placeHolder.CarouselHiRoller;
        }

        public override GameCategory GetCategory()
        {
            return GameCategory.HighRollerRoom;
        }
    }
}
