/*
 * Connects a UI Image to the flip book base class: the current sprite is read from the Image's
 * sprite, and new frames are written to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Fx.FlipBooks
{
	[DisallowMultipleComponent, RequireComponent(typeof(Image))]
	public class ImageFlipBookAnimationTarget : AbstractFlipBookAnimationTarget<Image>
	{
		protected override Sprite CurrentSprite
		{
			get
			{
				return this.TargetComponent.sprite;
			}
		}

		public override void SetSprite(Sprite sprite)
		{
			this.TargetComponent.sprite = sprite;
		}
	}
}
