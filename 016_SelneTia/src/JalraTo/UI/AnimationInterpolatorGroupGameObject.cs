/*
 * Serializable group of interpolator components that also carries a root GameObject, so the whole
 * group can be shown or hidden by calling SetActive on that root.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class AnimationInterpolatorGroupGameObject:AnimationInterpolatorComponentGroup
    {
        [SerializeField] private GameObject _root;

        public AnimationInterpolatorGroupGameObject(GameObject root, string description, AnimationInterpolatorBaseComponent[] animationInterpolator) : 
            base(description, animationInterpolator)
        {
            _root = root;
        }

        public void SetActive(bool value)
        {
            _root.SetActive(value);
        }
    }
}
