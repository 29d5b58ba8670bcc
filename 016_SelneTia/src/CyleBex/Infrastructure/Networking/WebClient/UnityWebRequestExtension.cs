using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient
{
    /// <summary>
    /// Limits how many requests sent through SendThrottled are in flight at once. The counter is
    /// static and shared by all callers.
    /// </summary>
    public static class UnityWebRequestExtension
    {
        /// <summary>
        /// The maximum number of concurrent requests. Raising it at runtime lets waiting coroutines
        /// proceed on their next frame.
        /// </summary>
        public static int _throttle = 1;
        static int _current;
        public static IEnumerator SendThrottled(this UnityWebRequest request)
        {
            while (_current >= _throttle)
            {
                // Polls once per frame until a slot frees up.
                yield return null;
            }
            _current++;
            var operation = request.Send();
            // Releases the slot when the operation completes, even if the coroutine is stopped
            // mid-send.
            operation.completed += _ => _current--;
            yield return operation;
        }
    }
}
