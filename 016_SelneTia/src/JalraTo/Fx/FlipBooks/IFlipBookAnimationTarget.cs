/*
 * Lets a flip-book animation drive a target: set its sprite, or add the current sprite to the
 * sequence.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Fx.FlipBooks
{
    public interface IFlipBookAnimationTarget
    {
        FlipBook FlipBook { get; }
        bool IsValid { get; }

        void SetSprite(Sprite sprite);
        void AddCurrentSpriteToSequence();
    }
}
