/*
 * Zendesk mobile settings: application id, client id, URL, and string collections of article
 * filters and ticket tags.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IZendeskMobileApi
    {
        string ApplicationId { get; }
        string ClientId { get; }
        string Url { get; }
        ICollection<string> ArticleFilters { get; }
        ICollection<string> TicketTags { get; }
    }
}
