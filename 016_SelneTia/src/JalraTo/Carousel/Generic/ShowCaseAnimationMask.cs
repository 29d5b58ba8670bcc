/*
 * Serializable bit mask over CarouselAnimationTypes that adds only a parameterless constructor.
 */
using System;
using SelneTia.JalraTo.Core;

namespace SelneTia.JalraTo.Carousel.Generic
{
	[Serializable()]
	public class ShowCaseAnimationMask : BitMask<CarouselAnimationTypes>
	{
		public ShowCaseAnimationMask() : base() { }
	}
}
