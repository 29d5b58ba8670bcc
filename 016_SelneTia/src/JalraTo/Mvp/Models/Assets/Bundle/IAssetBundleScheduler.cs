/*
 * Bundle scheduler with start and stop, an active flag, a count, and a check for items still to
 * process.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public interface IAssetBundleScheduler : IAssetScheduler
    {
        bool IsActive { get; }
        int Count { get; }
        void Start();
        void Stop();
        bool HasItemsToProcess { get; }

    }
}
