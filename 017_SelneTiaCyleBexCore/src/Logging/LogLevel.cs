/*
 * Severity levels in rising order: Logger passes a line to each target whose minimum level it
 * equals or exceeds.
 */
namespace SelneTia.CyleBex.Core.Logging
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error,
        Exception,
        Fatal,
    }
}
