/*
 * Read-only Zendesk settings: URL, application id and OAuth client id.
 */
namespace SelneTia.CyleBex.Integration.Zendesk.Impl
{
    public interface IZendeskConfig
    {
        string Url { get; }
        string ApplicationId { get; }
        string OAuthClientId { get; }
    }
}
