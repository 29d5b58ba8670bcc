/*
 * Debug command that logs and then clears Unity's asset bundle cache with Caching.CleanCache,
 * ignoring the bool it returns.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using SelneTia.CyleBex.Core.Logging;
    using Selderen.CommandHandlerSystem;
    using UnityEngine;

    public class ResetAssetBundleCacheDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Clean Unity cache")]
        public void ResetCache()
        {
            Log.Info(this, "Clean Unity cache");
            Caching.CleanCache();
        }
    }
}
