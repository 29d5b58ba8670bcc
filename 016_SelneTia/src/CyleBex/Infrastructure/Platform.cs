/*
 * Device platforms the app tells apart; Unknown is the default value, and Invalid is a separate
 * member.
 */
namespace SelneTia.CyleBex.Infrastructure
{
    public enum Platform
    {
        Unknown,
        IPad,
        IPhone,
        Android,
        Amazon,
        Invalid
    }
}
