/*
 * Contract for a queue of LiveOps items, with a PendingItem event and a check for a waiting item.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.LiveOps
{
    public interface ILiveOpsModel : IModel
    {
        event Action PendingItem;
        
        bool HasPendingItem { get; }
        
        ILiveOpsItem GetPendingItem();
        void QueueItem(ILiveOpsItem item);
    }
}
