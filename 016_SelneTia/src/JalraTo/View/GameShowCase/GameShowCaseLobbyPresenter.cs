/*
 * Supplies the two choices the base showcase presenter leaves to subclasses: the placeholder's
 * lobby carousel and the Default game category.
 */
using SelneTia.JalraTo.Carousel;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.View.GameShowCase
{
    public class GameShowCaseLobbyPresenter : GameShowCasePresenter
    {
        protected override CashManShowCaseBehaviour GetShowCaseBehaviour(CarouselPlaceHolder placeHolder)
        {
            return placeHolder.CarouselLobby;
        }

        public override GameCategory GetCategory()
        {
            return GameCategory.Default;
        }
    }
}
