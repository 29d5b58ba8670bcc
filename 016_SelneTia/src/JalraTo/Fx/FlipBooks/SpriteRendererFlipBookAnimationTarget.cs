/*
 * Connects a SpriteRenderer to the flip book base class: the current sprite is read from the
 * renderer's sprite, and new frames are written to it.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Fx.FlipBooks
{
	[DisallowMultipleComponent, RequireComponent(typeof(SpriteRenderer))]
	public class SpriteRendererFlipBookAnimationTarget : AbstractFlipBookAnimationTarget<SpriteRenderer>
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
