/*
 * Action queue that can suppress a priority, which it exposes as a nullable int, and can apply a
 * priority filter; SuppresssPriority is spelled as it stands.
 */
using SelneTia.JalraTo.Actions;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Queues
{
    public interface ISuppressableActionQueue : IActionQueue
    {
        int? SuppressedPriority { get; }

        void SuppresssPriority(int priority);
        void UnsuppressPriority(int priority);

        void SetFilter(IPriorityQueueFilter filter);
        void ClearFilter();
    }
}
