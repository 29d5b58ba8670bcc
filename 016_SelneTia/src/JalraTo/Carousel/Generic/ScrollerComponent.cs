/*
 * A touch component whose down, up and move handlers are overridden with empty bodies, so touches
 * reaching it do nothing.
 */
using UnityEngine;
using SelneTia.JalraTo.Utilities;

namespace SelneTia.JalraTo.Carousel.Generic
{
	public class ScrollerComponent : TouchComponent
	{
		protected override void TouchDown(int fingerIndex, Vector2 fingerPos, int type)
		{

		}

		protected override void TouchUp(int fingerIndex, Vector2 fingerPos, float time)
		{

		}

		protected override void TouchMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
		{

		}
	}
}
