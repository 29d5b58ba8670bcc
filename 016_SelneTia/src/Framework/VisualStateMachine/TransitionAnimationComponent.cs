/*
 * Holds the entry and exit clips a connection prefab plays and turns them into animator trigger
 * hashes; Idle on either side means that side has no animation.
 */
using System;
using System.Linq;
using UnityEngine;

namespace SelneTia.Framework.VisualStateMachine
{
    public class TransitionAnimationComponent : MonoBehaviour
    {
        [SerializeField] private ApplicationEvents.AnimationControllerClips _entryAnimation;
        [SerializeField] private ApplicationEvents.AnimationControllerClips _exitAnimation;

        public int EntryAnimationId { get { return GetHash(_entryAnimation); } }
        public int ExitAnimationId { get { return GetHash(_exitAnimation); } }

        public bool HasAnimations { get { return HasEntryAnimation || HasExitAnimation; } }
        public bool HasEntryAnimation { get { return _entryAnimation != ApplicationEvents.AnimationControllerClips.Idle; } }
        public bool HasExitAnimation { get { return _exitAnimation != ApplicationEvents.AnimationControllerClips.Idle; } }

        private int[] _hashIds;

        private int GetHash(ApplicationEvents.AnimationControllerClips type)
        {
            // One slot per enum value, indexed by the value's number. A slot holding 0 has no hash
            // computed yet, so the hash is computed on first use and then reused.
            if (_hashIds == null)
            {
                _hashIds = new int[Enum.GetValues(typeof(ApplicationEvents.AnimationControllerClips)).Count()];
            }

            int index = (int)type;

            if (_hashIds[index] == 0)
            {
                _hashIds[index] = Animator.StringToHash(type.ToString());
            }
            return _hashIds[index];
        }
    }
}
