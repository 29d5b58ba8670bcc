/*
 * Plays an animation curve as an on/off cull switch for one CanvasRendererCuller. The component
 * registers with AnimatorEvaluator while enabled, and each Evaluate call wraps the given time into
 * the curve's length and culls whenever the curve value is zero or above.
 */
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public class CanvasRenderCullerAnimatorData : MonoBehaviour, IAnimatorData
    {
        [SerializeField]
        private AnimationCurve _animationCurve;

        [SerializeField]
        private CanvasRendererCuller _canvasRendererCuller;

        [SerializeField]
        private string _objectPath;

        private float TotalAnimationTime
        {
            get
            {
                // The curve's length is the time of its last key, read once and cached.
                if (!_inititalized)
                {
                    _totalAnimationTime = _animationCurve.keys[_animationCurve.keys.Length - 1].time;
                    _inititalized = true;
                }
                return _totalAnimationTime;
            }
        }

        private void OnEnable()
        {
            AnimatorEvaluator.Instance.Add(this);
        }

        private void OnDisable()
        {
            AnimatorEvaluator.Instance.Remove(this);
        }

        public void Evaluate(float time)
        {
            if (_canvasRendererCuller != null)
            {
                // Time wraps around the curve: with a last key at 2 s, a time of 5 s reads the
                // curve at 1 s.
                float normTime = time % TotalAnimationTime;
                float curveValue = _animationCurve.Evaluate(normTime);
                bool isCulled = false;
                // Zero counts as culled, so the curve must go below zero to show the renderer.
                if (curveValue >= 0f)
                {
                    isCulled = true;
                }
                _canvasRendererCuller.Culled = isCulled;
            }
        }

        private bool _inititalized;
        private float _totalAnimationTime = -1f;
    }
}
