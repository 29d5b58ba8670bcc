/*
 * Zendesk help-center wrapper. It can be initialized with an optional URL and ids, take user
 * details, custom fields and contact tags, and show articles with optional filters. IsSupported
 * reports platform support.
 */
namespace SelneTia.CyleBex.Infrastructure.Zendesk
{
    using System.Collections;

    public interface IHelpCenter
    {
        bool IsSupported { get; }

        void Initialize(string zendeskUrl = null, string applicationId = null, string oauthClientId = null);

        void UpdateUserDetails(string name = "", string email = "");

        Hashtable CustomFields { set; }

        void SetContactConfig(string[] tags, string info = "", string subject = "");

        void Show(string[] articleFilters = null);
    }
}
