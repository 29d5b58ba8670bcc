/*
 * Coroutine-driven component that shows an image, waits an initial delay, then switches it off and
 * on forever, durationOn seconds on and durationOff seconds off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Fx
{
    public class BlinkAnimation : MonoBehaviour
    {
        public Image image;
        public float delayBeforeStart = 0;
        public float durationOn = 1.5f;
        public float durationOff = 0.5f;

        private IEnumerator Start()
        {
            // The wait objects are built once and reused on every loop pass, so changes to the
            // durations after Start has begun do not take effect.
            WaitForSeconds startDelay = new WaitForSeconds(delayBeforeStart);
            WaitForSeconds onDuration = new WaitForSeconds(durationOn);
            WaitForSeconds offDuration = new WaitForSeconds(durationOff);

            // The first on period lasts delayBeforeStart plus durationOn, which with the defaults
            // is 0 + 1.5 = 1.5 seconds.
            image.enabled = true;
            yield return startDelay;

            while (true)
            {
                yield return onDuration;
                image.enabled = false;

                yield return offDuration;
                image.enabled = true;
            }
        }
    }
}
