/*
 * Turns touchscreen touches into the same drag callbacks, tracking each accepted finger by
 * fingerId along with its last normalized position. Each Update takes a snapshot of the touches,
 * drops tracked fingers that are no longer present, then handles each touch by its phase. Began
 * may start tracking, Moved reports the offset from the stored position, and Ended or Canceled
 * stops tracking. Unless Multitouch is set, only one finger is tracked at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using ControlType = SelneTia.JalraTo.Carousel.Generic.TouchComponent.ControlType;

namespace SelneTia.JalraTo.Carousel.Generic
{
    public class CashmanTouchController : CashmanBaseInputController
    {
        public bool Multitouch;

        /// <summary>
        /// Holds only accepted fingers. A finger stays here from its accepted Began until it ends,
        /// is cancelled, disappears from the touch list or is cleared by Reset.
        /// </summary>
        private Dictionary<int, Vector2> _fingerTouchLastPosition = new Dictionary<int, Vector2>();


        /// <summary>
        /// Example: fingers 0 and 1 are tracked but this frame's touches contain only finger 0, so
        /// finger 1 is dropped without OnUp or OnEndDrag.
        /// </summary>
        private void CleanData(Touch[] touchs)
        {
            List<int> removeElements = new List<int>();

            // The keys are copied first because the dictionary can't be changed while its keys are
            // being enumerated.
            List<int> fingerTouch = new List<int>(_fingerTouchLastPosition.Keys);

            for (int i = 0; i < fingerTouch.Count; i++)
            {
                var fingerID = fingerTouch[i];
                var nbAppaerance = 0;
                for (int j = 0; j < touchs.Length; j++)
                    if (touchs[j].fingerId == fingerID)
                        nbAppaerance++;

                if (nbAppaerance == 0)
                    removeElements.Add(fingerID);
            }

            for (int i = 0; i < removeElements.Count; i++)
            {
                _fingerTouchLastPosition.Remove(removeElements[i]);
            }
        }
        public override void Update()
        {
            base.Update();

            int count = Input.touchCount;

            var touches = new Touch[count];

            for (int i = 0; i < count; i++)
                touches[i] = Input.GetTouch(i);

            CleanData(touches);

            for (int i = 0; i < count; i++)
            {
                var touch = touches[i];

                Vector2 fingerPosition = NormalizeData(touch.position);

                // With Multitouch off, a new touch is ignored while any finger is already tracked;
                // for example, finger 1 landing while finger 0 drags is skipped.
                if (touch.phase == TouchPhase.Began)
                {
                    // trick for out of bounds inputs
                    if (!Multitouch && _fingerTouchLastPosition.Count > 0) 
                        continue;

                    if(_fingerTouchLastPosition.ContainsKey(touch.fingerId))
                        continue;

                    // A rejected touch ends this Update entirely, so touches after it in the array
                    // are not handled in this frame.
                    if (!IsAValidInput(fingerPosition)) return;

                    _fingerTouchLastPosition.Add(touch.fingerId, fingerPosition);
                    OnStartDrag();
                    // The third argument is the number of other touches on screen in this frame:
                    // two fingers down gives 1.
                    OnDown(touch.fingerId, fingerPosition, count - 1);
                }
                else  if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                {
                    if (_fingerTouchLastPosition.ContainsKey(touch.fingerId))
                    {
                        _fingerTouchLastPosition.Remove(touch.fingerId);
                        OnEndDrag();
                        // touch.deltaTime is Unity's time since this touch's last recorded change,
                        // not the time since it began.
                        OnUp(touch.fingerId, fingerPosition, touch.deltaTime);
                    }
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    Vector2 lastFingerPosition;
                    bool containttouch = _fingerTouchLastPosition.TryGetValue(touch.fingerId, out lastFingerPosition);

                    if (containttouch)
                    {
                        // Holds the same value as fingerPosition. The stored position is always
                        // updated, but OnMove fires only for a nonzero offset.
                        Vector2 currentFingerPosition = NormalizeData(touch.position);
                        Vector2 touchDelta = currentFingerPosition - lastFingerPosition;
                        float mag = touchDelta.magnitude;
                        if (mag > 0)
                        {
                            OnMove(touch.fingerId, fingerPosition, touchDelta);
                        }
                        _fingerTouchLastPosition[touch.fingerId] = currentFingerPosition;
                    }
                }
            }
        }

        public override ControlType InputType
        {
            get { return ControlType.Touch; }
        }
        /// <summary>
        /// Ends the drag once if any finger was tracked, without calling OnUp, and then forgets all
        /// fingers.
        /// </summary>
        public override void Reset()
        {
            if (_fingerTouchLastPosition.Count > 0)
                OnEndDrag();
            _fingerTouchLastPosition.Clear();
        }
    }
}
