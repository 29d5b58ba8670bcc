namespace SelneTia.JalraTo.Actions
{
    /// <summary>
    /// Says which priorities of a queue may still run.
    /// </summary>
    public interface IPriorityQueueFilter
    {
        bool IsAllowed(int priority);
    }
}
