/*
 * Cycles through a ring of animation groups, crossfading from each group to the next. On Awake, if
 * the inspector left the array empty, GetAnimationsComponent builds one group per distinct Tag
 * among the child interpolator components, inactive ones included. Start shows index 0. Each
 * SetTrigger call wraps its index by the group count, enables only the current group and the one
 * after it, and runs the current group out while the next runs in. ForceUpdate shares
 * _currentIndex and _nextIndex and uses them to push both groups' running animations forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.UI
{
    public class AnimatioInterpolatorCollectorComponent : MonoBehaviour, IAnimationSwapper
    {
        [SerializeField]
        private AnimationInterpolatorGroupGameObject[] _animationInterpolators;

        /// <summary>
        /// -1 means no trigger has run yet; ForceUpdate(int) skips negative indices, so calls made
        /// before Start do nothing.
        /// </summary>
        private int _currentIndex = -1;
        private int _nextIndex = -1;
        private int MaxIndex { get { return _animationInterpolators.Length; } }


        /// <summary>
        /// Wraps an index into the array range, so 4 with three groups gives 1. There must be at
        /// least one group, and a negative index stays negative.
        /// </summary>
        private int GetCBufferIndexValue(int index)
        {
            return index % MaxIndex;
        }

        private void SetWithStartValue(int index, int nextIndex)
        {
            _animationInterpolators[index].SetInState();
            _animationInterpolators[nextIndex].SetStartState();
        }

        /// <summary>
        /// The outgoing group is snapped to its in state and the incoming one to its start state
        /// before animating, so both begin from known poses.
        /// </summary>
        private void Interpolate(int index, int nextIndex)
        {
            SetWithStartValue(index, nextIndex);
            _animationInterpolators[index].DoAnimationOut();
            _animationInterpolators[nextIndex].DoAnimationIn();
        }

        private void SetActive(int idex, bool value)
        {
            _animationInterpolators[idex].SetActive(value);
        }

        void Awake()
        {
            if (_animationInterpolators.Length == 0)
            {
                GetAnimationsComponent();
            }
        }

        public void GetAnimationsComponent()
        {
            List<AnimationInterpolatorGroupGameObject> animationInterpolators = new List<AnimationInterpolatorGroupGameObject>();
            AnimationInterpolatorBaseComponent[] animationInterpolatorBaseComponents = GetComponentsInChildren<AnimationInterpolatorBaseComponent>(true);
            // Groups keep the order in which each Tag first appears in the child search.
            var grouping = animationInterpolatorBaseComponents.GroupBy(x => x.Tag);
            foreach (var group in grouping)
            {
                int deepth = int.MaxValue;
                int key = group.Key;
                GameObject obj = null;
                List<AnimationInterpolatorBaseComponent> list = new List<AnimationInterpolatorBaseComponent>();

                foreach (var animationInterpolatorBaseComponent in group.AsEnumerable())
                {
                    list.Add(animationInterpolatorBaseComponent);
                    int depth = GetDeepth(animationInterpolatorBaseComponent.transform);
                    // The strict comparison keeps the first component found at the shallowest
                    // depth as the group's object.
                    if (depth < deepth)
                    {
                        obj = animationInterpolatorBaseComponent.gameObject;
                        deepth = depth;
                    }
                }

                var interpolator = new AnimationInterpolatorGroupGameObject(obj, string.Empty, list.ToArray());
                animationInterpolators.Add(interpolator);
            }
            _animationInterpolators = animationInterpolators.ToArray();
        }

        /// <summary>
        /// Counts ancestors up to the root, so a root transform gives 0 and a grandchild of a root
        /// gives 2.
        /// </summary>
        public int GetDeepth(Transform current)
        {
            int result = 0;

            while (current != null && current.parent != null)
            {
                current = current.parent;
                result++;
            }

            return result;
        }

        void DisabelAll()
        {
            for (int i = 0; i < MaxIndex; i++)
                SetActive(i, false);
        }

        void Start()
        {
            SetTrigger(0);
        }

        void ForceUpdate(int index)
        {
            if (index >= 0)
                _animationInterpolators[index].ForceUpdate();
        }

        public void SetNextTrigget()
        {
            SetTrigger(_currentIndex + 1);
        }


        public void ForceUpdate()
        {
            ForceUpdate(_currentIndex);
            ForceUpdate(_nextIndex);
        }

        /// <summary>
        /// With three groups, SetTrigger(2) makes current 2 and next 0; a following SetNextTrigget
        /// calls SetTrigger(3), which gives current 0 and next 1.
        /// </summary>
        public void SetTrigger(int trigger)
        {
            _currentIndex = GetCBufferIndexValue(trigger);
            _nextIndex = GetCBufferIndexValue(_currentIndex + 1);

            DisabelAll();
            SetActive(_currentIndex, true);
            SetActive(_nextIndex, true);

            Interpolate(_currentIndex, _nextIndex);
        }
    }
}
