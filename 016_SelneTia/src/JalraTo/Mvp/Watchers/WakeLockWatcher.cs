/*
 * Forwards Unity's application pause and resume to the Gdk component, logging each change. The
 * forwarding happens only while that component reports it is running.
 */
#region

using Elrorex.Gdk;
using SelneTia.CyleBex.Core.Logging;

#endregion

namespace SelneTia.JalraTo.Mvp.Watchers
{
    public class WakeLockWatcher : CashmanWatcherBehaviour
    {
        private void OnApplicationPause(bool isPause)
        {
            Log.Debug(this, "OnApplicationPause:{0}", isPause);
            if (GdkComponent.IsRunningStatic)
            {
                Log.Debug(this, "GdkComponent.Instance.Pause:{0}", isPause);
                GdkComponent.Instance.Pause(isPause);
            }
        }
    }
}
