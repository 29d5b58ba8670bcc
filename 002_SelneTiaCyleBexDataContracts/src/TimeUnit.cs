/*
 * Time units from nanoseconds up to millennia in ascending size, Unknown 0 through Milleniums 15,
 * so unset fields read as Unknown.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum TimeUnit
    {
        Unknown,
        Nanoseconds,
        Microseconds,
        Milliseconds,
        Centiseconds,
        Seconds,
        Minutes,
        Hours,
        Days,
        Weeks,
        Fortnights,
        Months,
        Years,
        Decades,
        Centuries,
        Milleniums
    }
}
