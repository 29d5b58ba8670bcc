/*
 * Moves a particle collider up and down so it follows a bar's fill height, and lengthens particle
 * lifetime as the fill grows. Init hands over the mask, collider and particle system, Start caches
 * the mask height, SetInitialFill sets the level, and every Update applies it.
 */
namespace SelneTia.JalraTo.CashmanRewards.Views.Components
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ParticleColliderPositioner : MonoBehaviour
    {
        private const float MinClampValue = 40;
        private const float MaxClampValue = -15;
        private const float ParticleColliderOffset = 55;
        private ParticleSystem _particleSystemMultiBar;
        private Transform _particleCollider;
        private Image _fillMask;
        private float _loadingBarBackgroundHeight;
        private float _initialFillPercent;

        public void Init(Image FillMask, Transform ParticleCollider, ParticleSystem ParticleSystemMultiBar)
        {
            _fillMask = FillMask;
            _particleCollider = ParticleCollider;
            _particleSystemMultiBar = ParticleSystemMultiBar;
        }

        private void Start()
        {
            // Init must have run first; the height is read only once, so later resizing of the
            // mask is not picked up.
            _loadingBarBackgroundHeight = _fillMask.rectTransform.rect.height;
        }

        private void Update()
        {
            UpdateParticleCollider();
        }

        private void UpdateParticleCollider()
        {
            float currentFillAmount = _initialFillPercent;

            if (_particleCollider != null)
            {
                // Starts the particles only while they are stopped and the fill is above zero; a
                // zero fill leaves them as they are.
                if(!_particleSystemMultiBar.isPlaying && currentFillAmount > 0)
                {
                    _particleSystemMultiBar.Play();
                }
                
                Vector3 particleColliderLocalPosition = _particleCollider.transform.localPosition;
                // With a 200-unit bar and fill 0.5 this gives 55 - 100 + Clamp(100, 40, 185) = 55;
                // with fill 0 the clamp lifts 0 to 40, giving -5.
                particleColliderLocalPosition.y = ParticleColliderOffset - (_loadingBarBackgroundHeight / 2f) + Mathf.Clamp(_loadingBarBackgroundHeight * currentFillAmount, MinClampValue, MaxClampValue + _loadingBarBackgroundHeight);
                _particleCollider.transform.localPosition = particleColliderLocalPosition;
            }

            if (_particleSystemMultiBar != null)
            {
                // Lifetime grows linearly with fill: 0.5 when empty, 1.5 at half, 2.5 when full.
                _particleSystemMultiBar.startLifetime = 0.5f + (currentFillAmount * 2);
            }
        }

        public void SetInitialFill(float initialFillPercent)
        {
            _initialFillPercent = initialFillPercent;
        }
    }
}
