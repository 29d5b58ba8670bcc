/*
 * Shared base for the carousel input controllers: it holds the callbacks that subclasses raise and
 * converts pixel positions into fractions of the screen using a cached screen size. Init reads the
 * size and schedules one more read on the next Update, and after that the size stays fixed until
 * Init runs again. Derived Update methods call base.Update before reading input.
 */
using System;
using UnityEngine;
using ControlType = SelneTia.JalraTo.Carousel.Generic.TouchComponent.ControlType;

namespace SelneTia.JalraTo.Carousel.Generic
{
    public abstract class CashmanBaseInputController : ICashmanInputController
    {
        protected Vector2 _screenSize;

        public abstract ControlType InputType { get; }
        protected bool _normalizedToScreen = true;
        protected bool _updateScreenSize = true;

        public Action OnStartDrag { get; set; }
        public Action OnEndDrag { get; set; }

        public Action<int, Vector2, float> OnUp { get; set; }
        public Action<int, Vector2, int> OnDown { get; set; }
        public Action<int, Vector2, Vector2> OnMove { get; set; }
        public Func<Vector2, bool> IsAValidInput { get; set; }

        public void Init()
        {
            _screenSize = new Vector2(Screen.width, Screen.height);
            _updateScreenSize = true;
        }

        public virtual void Update()
        {
            if (_updateScreenSize)
            {
                _updateScreenSize = false;
                _screenSize = new Vector2(Screen.width, Screen.height);
            }
        }

        protected Vector2 NormalizeData(Vector2 v)
        {
            if (_normalizedToScreen)
            {
                // Example: pixel (960, 540) on a 1920 by 1080 screen becomes (0.5, 0.5).
                v = new Vector2(v.x/_screenSize.x, v.y/_screenSize.y);
            }
            return v;
        }

        public abstract void Reset();
    }
}
