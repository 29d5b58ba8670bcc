namespace SelneTia.Framework.Mvp.Models.Messages
{
    /// <summary>
    /// Queued notifications (such as the online reward and the daily online rewards inside maintenance).
    /// </summary>
    public interface INotificationQueue
    {
        /// <summary>
        /// Shifts this instance. The queue always holds the data in the order of addition.
        /// </summary>
        void Shift();

        /// <summary>
        /// Clears the queue.
        /// </summary>
        void ClearQueue();

        /// <summary>
        /// Iterates over all queued notifications and dispatches them as intended.
        /// </summary>
        void DispatchAll();
    }
}
