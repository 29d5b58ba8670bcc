/*
 * Base component that lets a component of type T on the same GameObject be driven by a flip book.
 * Enabling registers it with a lazily created animator service, and disabling unregisters it.
 * Subclasses supply how a sprite is read from and set on the T component, which is fetched with
 * GetComponent and cached.
 */
using SelneTia.JalraTo.Carousel.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Fx.FlipBooks
{
    [DisallowMultipleComponent]
    public abstract class AbstractFlipBookAnimationTarget<T> : MonoBehaviour, IFlipBookAnimationTarget, ICullable
    {
        [SerializeField] private FlipBook _flipBook;
        public FlipBook FlipBook
        {
            get { return _flipBook; }
        }

        /// <summary>
        /// As a static field of a generic class, there is one service per concrete T, so targets
        /// over different component types never share a service.
        /// </summary>
        private static FlipBookAnimatorService _flipBookAnimatorService;

        private static FlipBookAnimatorService FlipBookAnimatorService
        {
            get
            {
                return _flipBookAnimatorService ?? (_flipBookAnimatorService = new FlipBookAnimatorService());
            }
        }

        private T _targetComponent;
        protected T TargetComponent
        {
            get
            {
                if (_targetComponent == null)
                {
                    _targetComponent = GetComponent<T>();
                }

                return _targetComponent;
            }
        }

        public bool IsValid
        {
            get { return TargetComponent != null; }
        }

        private void OnEnable()
        {
            FlipBookAnimatorService.RegisterForAnimation(this);
        }

        private void OnDisable()
        {
            FlipBookAnimatorService.UnregisterForAnimation(this);
        }

        public abstract void SetSprite(Sprite sprite);

        protected abstract Sprite CurrentSprite { get; }

        public void AddCurrentSpriteToSequence()
        {
            if (CurrentSprite != null)
            {
                FlipBook.AddSpriteToSequence(CurrentSprite);
            }
        }
        
        
        //ICullable
        public bool IsActive
        {
            get
            {
                return this.isActiveAndEnabled;
            }
            set
            {
                // Toggling enabled fires OnEnable or OnDisable, which registers or unregisters
                // this target with the service.
                enabled = value;
            }
        }
    }
}
