/*
 * On Awake, gives this 3D showcase view a new tile factory and then initialises it with
 * ShowCaseType.Default as its showcase type.
 */
using SelneTia.JalraTo.Mvp.Views.Carousel;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.View.GameShowCase.Tiles;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.JalraTo.View.GameShowCase
{
	public class GameShowCaseLobbyView : GameShowCase3DView
	{
		public GameShowCaseLobbyView() {}

        public override void Awake()
		{
            Factory = new TileFactory();
            Init(ShowCaseType.Default);
        }
	}
}
