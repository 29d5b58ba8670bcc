/*
 * Plays one flip book on a list of targets by rescheduling itself. The constructor starts
 * playback, after the book's start delay if it has one. Each tick gives every valid target a
 * sprite, advances the frame and schedules the next tick. Dispose aborts the pending call, which
 * stops playback.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Async;
using UnityEngine;

namespace SelneTia.JalraTo.Fx.FlipBooks
{
	internal sealed class FlipBookAnimator
	{
		public FlipBookAnimator(FlipBook flipBook, params IFlipBookAnimationTarget[] animationTargets)
		{
			_flipBook = flipBook;
			_animationTargets.AddRange(animationTargets);
			_loopDelayFromSeconds = TimeSpan.FromSeconds(_flipBook.FrameDuration);
			Start();
		}

		private readonly FlipBook _flipBook;

		private readonly List<IFlipBookAnimationTarget> _animationTargets = new List<IFlipBookAnimationTarget>();

		private Sprite[] SpriteSequence
		{
			get { return _flipBook.SpriteSequence; }
		}

		private SystemDeferredCall _systemDeferredCall;
		private readonly TimeSpan _loopDelayFromSeconds;

		public int TargetCount
		{
			get { return _animationTargets.Count; }
		}

		private void Start()
		{
			if (_flipBook.DelayBeforeStart > 0)
			{
				_systemDeferredCall = new SystemDeferredCall(TimeSpan.FromSeconds(_flipBook.DelayBeforeStart), () => DoLoop(true), true);
				return;
			}
			DoLoop();
		}

		private void DoLoop(bool isDelayedCall = false)
		{
			for (var i = 0; i < _animationTargets.Count; i++)
			{
				if (!_animationTargets[i].IsValid)
				{
					// The index is stepped back after removal so the element that slid into slot i
					// is not skipped.
					_animationTargets.RemoveAt(i--);
					continue;
				}

				_animationTargets[i].SetSprite(GetSpriteWithOffsetForIndex(i));
			}

			_sequenceIndex++;
			_sequenceIndex %= SpriteSequence.Length;

			// The delayed start call was built with the start delay, so it is replaced by one that
			// uses the frame duration, and later ticks reuse their call through Reset.
			if (isDelayedCall || _systemDeferredCall == null)
			{
				// Setup the next deferred action
				_systemDeferredCall = new SystemDeferredCall(_loopDelayFromSeconds, () => DoLoop(), true);
				return;
			}

			_systemDeferredCall.Reset();
		}

		private int _sequenceIndex;

		private Sprite GetSpriteWithOffsetForIndex(int i)
		{
			// Targets are offset by list position times DesyncOffsetStep: with 6 sprites, index 2
			// and step 2, target 3 gets (2 + 6) % 6 = 2.
			var spriteSequenceWithOffsetIndex = _sequenceIndex + i * _flipBook.DesyncOffsetStep;
			spriteSequenceWithOffsetIndex %= SpriteSequence.Length;

			return SpriteSequence[spriteSequenceWithOffsetIndex];
		}

		public void AddTarget(IFlipBookAnimationTarget animationTarget)
		{
			_animationTargets?.Add(animationTarget);
		}

		public void RemoveTarget(IFlipBookAnimationTarget animationTarget)
		{
			_animationTargets.Remove(animationTarget);
		}

		public void Dispose()
		{
			if (_systemDeferredCall != null)
			{
				_systemDeferredCall.Abort();
				_systemDeferredCall.Dispose();
				_systemDeferredCall = null;
			}
		}
	}
}
