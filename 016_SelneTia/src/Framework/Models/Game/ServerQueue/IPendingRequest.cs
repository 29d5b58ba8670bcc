/*
 * A queued server request: Send it, track IsSending, and await its Promise.
 */
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Models.Game.ServerQueue
{
    public interface IPendingRequest
    {
        bool IsSending { get; set; }

        IPromise Promise { get; }

        void Send();
    }
}
