/*
 * A notification that can be destroyed through its own Destroy method.
 */
namespace SelneTia.JalraTo.Mvp.Views.Jackpots.Queueable
{
    public interface IDestroyableNotification
    {
        void Destroy();
    }
}
