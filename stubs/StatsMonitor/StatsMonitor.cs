// Stands in for the StatsMonitor debug overlay: the overlay object and the panel it shows.
using UnityEngine;

namespace StatsMonitor
{
    public enum Mode
    {
        FpsPanel,
        DebugPanel
    }

    /// <summary>
    /// Keeps the chosen panel; nothing is drawn.
    /// </summary>
    public class StatsMonitor : MonoBehaviour
    {
        public Mode Mode { get; set; }
    }
}
