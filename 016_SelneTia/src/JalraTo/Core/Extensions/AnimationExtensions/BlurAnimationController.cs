/*
 * Animates a blur material's alpha and size over one second, mapping each through an animation
 * curve and then into a min-to-max Range. Awake switches to a plain alpha shader when the
 * HI_DETAIL_ON keyword is off, then applies the time-zero values. Update advances a timer from
 * zero. When the timer reaches one, Update applies the end values, parks the timer at -1 and
 * raises AnimationCompleteEvent.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Core.Extensions.AnimationExtensions
{
    [Serializable]
    public class Range
    {
        public float Min;
        public float Max = 1f;

        public Range()
        {
        }

        public float Evaluate(float perc)
        {
            // Linear map of perc into Min..Max: with Min 2 and Max 6, a perc of 0.25 gives
            // 4*0.25+2 = 3.
            return (Max - Min)*perc + Min;
        }
    }

    public class BlurAnimationController : MonoBehaviour
    {
        [SerializeField] private Material _blur;

        [SerializeField] private AnimationCurve _alphaCurve;
        [SerializeField] private Range _alphaRange;

        [SerializeField] private AnimationCurve _sizeCurve;
        [SerializeField] private Range _sizeRange;

        /// <summary>
        /// Only the alpha is ever written, so the RGB sent to the material stays at the struct
        /// default of zero.
        /// </summary>
        private Color _color;
        private float _size;
        private float _time;

        public event Action AnimationCompleteEvent;

        private void Awake()
        {
            if (!Shader.IsKeywordEnabled("HI_DETAIL_ON"))
            {
                var shader = Shader.Find("SelneTia/UI/Alpha");
                _blur.shader = shader;
            }

            SetShaderParameters(0);
        }

        private void Update()
        {
            if (_time < 0f)
                return;
            _time += Time.deltaTime;
            if (_time >= 0 && _time < 1)
                SetShaderParameters(_time);
            else if (_time >= 1)
            {
                _time = -1; 
                SetShaderParameters(1);
                if (AnimationCompleteEvent != null)
                    AnimationCompleteEvent();
            }
        }

        private const string ColorProperty = "_Color";

        private const string SizeProperty = "_Size";

        private void SetShaderParameters(float time)
        {
            _color.a = _alphaRange.Evaluate(_alphaCurve.Evaluate(time));
            _blur.SetColor(ColorProperty, _color);
            _size = _sizeRange.Evaluate(_sizeCurve.Evaluate(time));
            _blur.SetFloat(SizeProperty, _size);
        }
    }
}
