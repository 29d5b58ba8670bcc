/*
 * Contract for one multi-tier wheel segment: its type, value and a settable wheel position.
 */
using SelneTia.Framework.Presenters.Bonuses.Data;

namespace SelneTia.Framework.Mvp.Models.Jackpots.Data
{
    //wrapper for WheelSegment
    public interface IMultiTierSegment
    {
        WheelSegmentType Type { get; }
        long Value { get; }
        int WheelPosition { get; set; }
    }
}
