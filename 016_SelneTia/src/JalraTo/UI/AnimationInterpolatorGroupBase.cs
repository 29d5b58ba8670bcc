/*
 * Treats an array of interpolators as a single interpolator. Each override walks the array in
 * order and calls the same method on every non-null member. Members therefore animate with their
 * own delays and keep their own current infos, and the group's inherited delay and SetTarget take
 * no part.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class AnimationInterpolatorGroupBase<GroupType> : AnimationInterpolatorBase where GroupType : IAnimationInterpolator
    {
        [SerializeField]
        protected string _description;
        [SerializeField]
        protected GroupType[] _animationInterpolator;

        /// <summary>
        /// Lets serialization create the group; _animationInterpolator then comes from serialized
        /// data and must be non-null before any call.
        /// </summary>
        public AnimationInterpolatorGroupBase()
        {
        }

        /// <summary>
        /// Keeps the caller's array reference, so later changes to that array change the group's
        /// members.
        /// </summary>
        public AnimationInterpolatorGroupBase(string description, GroupType[] animationInterpolator)
        {
            _description = description;
            _animationInterpolator = animationInterpolator;
        }

        public override void SetStartState()
        {
            // Null slots are skipped, so the remaining members still get the call.
            foreach (var animationInterpolator in _animationInterpolator)
            {
                if (animationInterpolator != null)
                    animationInterpolator.SetStartState();

            }
        }

        public override void SetInState()
        {
            foreach (var animationInterpolator in _animationInterpolator)
            {
                if (animationInterpolator != null)
                    animationInterpolator.SetInState();
            }
        }

        public override void SetOutState()
        {
            foreach (var animationInterpolator in _animationInterpolator)
            {
                if (animationInterpolator != null)
                    animationInterpolator.SetOutState();

            }
        }

        public override void ForceUpdate()
        {
            foreach (var animationInterpolator in _animationInterpolator)
            {
                if (animationInterpolator != null)
                    animationInterpolator.ForceUpdate();

            }
        }

        public override void DoAnimationIn()
        {
            foreach (var animationInterpolator in _animationInterpolator)
            {
                if (animationInterpolator != null)
                    animationInterpolator.DoAnimationIn();

            }
        }

        public override void DoAnimationOut()
        {
            foreach (var animationInterpolator in _animationInterpolator)
            {
                if (animationInterpolator != null)
                    animationInterpolator.DoAnimationOut();

            }
        }
    }
}
