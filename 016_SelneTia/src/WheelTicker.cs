/*
 * Tweens a ticker's z rotation with DOTween sequences. MoveTicker swings it out to 25.5 degrees
 * and usually back, and ReverseTicker swings it the other way. Each call kills the previous
 * sequence first, so two tweens never drive the rotation at once, and disabling the object kills
 * the running one.
 */
using DG.Tweening;
using UnityEngine;
using SelneTia;

[RequireComponent(typeof(RectTransform))]
public class WheelTicker : MonoBehaviour
{
    private const float MAX_ANGLE = 25.5f;
    private const float EXTEND_TIME = 0.08f;
    private const float RETURN_TIME = 0.05f;
    private const float DELAY_TIME = 0.07f;

    private RectTransform _rectTransform;
    private Sequence _tweenTicker;


    private void OnDisable()
    {
        _tweenTicker.Kill();
    }
    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    public void ReverseTicker()
    {
        var timeElapsed = EXTEND_TIME;        

        _tweenTicker.Kill();

        _tweenTicker = DOTween.Sequence();
        _tweenTicker.Append(
            DOTween.To(x => setRotation(x), 0, -MAX_ANGLE, timeElapsed));

    }
    public void MoveTicker(bool keepInPos)
    {
        float currentAngle = Mathf.DeltaAngle(0f, _rectTransform.localRotation.eulerAngles.z);
        // The time shrinks with how far the ticker already is: 12.75 degrees gives 0.04 s, 0 gives
        // 0.08 s, and -25.5 after ReverseTicker gives 0.16 s.
        float timeElapsed = EXTEND_TIME * (1 - (currentAngle / MAX_ANGLE));

        _tweenTicker.Kill();

        //Alows the ticker to stay in place until the wheel is ready to spin
        if(keepInPos)
        {
            // In this case the ticker goes out from 0 and holds at the maximum, with no return
            // step.
            timeElapsed = EXTEND_TIME;
            _tweenTicker = DOTween.Sequence();
            _tweenTicker.Append(
                DOTween.To(x => setRotation(x), 0, MAX_ANGLE, timeElapsed));

            return;
        }

        _tweenTicker = DOTween.Sequence();
        // Goes out to the maximum, holds there for DELAY_TIME with a constant tween, then returns
        // to 0 over RETURN_TIME.
        _tweenTicker.Append(
            DOTween.To(setRotation, currentAngle, MAX_ANGLE, timeElapsed))
            .Append(DOTween.To(setRotation, MAX_ANGLE, MAX_ANGLE, DELAY_TIME))
            .Append(DOTween.To(setRotation, MAX_ANGLE, 0, RETURN_TIME));

    }

    private void setRotation(float angle)
    {
        // Negative angles are wrapped into the range 0 to 360, so -25.5 is stored as 334.5; the
        // DeltaAngle call in MoveTicker maps it back to -25.5.
        angle = WrapAngle(angle);
        _rectTransform.localRotation = Quaternion.Euler(_rectTransform.localRotation.eulerAngles.x, _rectTransform.localRotation.eulerAngles.y, angle);
    }

    private float WrapAngle(float angle)
    {
        return Wrap(angle, 0, 360);
    }

    /// <summary>
    /// Values below the range are folded in from the top and values above it from the bottom; 370
    /// gives 10.
    /// </summary>
    private float Wrap(float value, float minimum, float maximum)
    {
        while (value < minimum)
        {
            var diff = Mathf.Abs(minimum - value);
            value = maximum - diff;
        }
        while (value > maximum)
        {
            var diff = Mathf.Abs(value - maximum);
            value = minimum + diff;
        }
        return value;
    }
}
