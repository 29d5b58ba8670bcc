/*
 * Faye settings: plain and secure URLs, three channel names and an enabled flag.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IFayeConfiguration
    {
        string Url { get; }

        string SecureUrl { get; }

        string Channel { get; }

        string ClientChannel { get; }

        string ClubChannel { get; }

        bool Enabled { get; }
    }
}
