/*
 * On Awake, gives this 3D showcase view a new tile factory and then initialises it with
 * ShowCaseType.HighRoller as its showcase type.
 */
using SelneTia.JalraTo.Mvp.Views.Carousel;
using SelneTia.JalraTo.View.GameShowCase.Tiles;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.View.GameShowCase
{
	public class GameShowCaseHighRollerView : GameShowCase3DView
	{
		public GameShowCaseHighRollerView() {}

        public override void Awake()
		{
            Factory = new TileFactory();
            Init(ShowCaseType.HighRoller);
        }
   }
}
