/*
 * Holds the entry and exit clip choices for a transition, with Idle meaning no animation, and
 * turns each choice into an Animator trigger hash on demand.
 */
using System;
using System.Linq;
using ApplicationEvents;
using UnityEngine;

namespace SelneTia.JalraTo.VisualStateMachine
{
	public class TransitionAnimationComponent : MonoBehaviour
	{
		[SerializeField]
		private AnimationControllerClips _entryAnimation;
		[SerializeField]
		private AnimationControllerClips _exitAnimation;

		private int[] _hashIds;

		public int EntryAnimationId
		{
			get { return GetHash(_entryAnimation); }
		}

		public int ExitAnimationId
		{
			get { return GetHash(_exitAnimation); }
		}

		public bool HasAnimations
		{
			get { return HasEntryAnimation || HasExitAnimation; }
		}

		public bool HasEntryAnimation
		{
			get { return _entryAnimation != AnimationControllerClips.Idle; }
		}

		public bool HasExitAnimation
		{
			get { return _exitAnimation != AnimationControllerClips.Idle; }
		}

		/// <summary>
		/// Hashes are cached in an array indexed by the enum's integer value and filled lazily from
		/// the value's name, with 0 marking an empty slot; indexing requires enum values to run
		/// from 0 without gaps.
		/// </summary>
		private int GetHash(AnimationControllerClips type)
		{
			if (_hashIds == null)
			{
				_hashIds = new int[Enum.GetValues(typeof (AnimationControllerClips)).Count()];
			}
			
			int index = (int) type;
			if (_hashIds[index] == 0)
			{
				_hashIds[index] = Animator.StringToHash(type.ToString());
			}

			return _hashIds[index];
		}
	}
}
