/*
 * Reads the Zendesk mobile SDK identifiers, URL, ticket tags and article filters. The three string
 * keys are optional and stay null when absent, and the two lists are rebuilt on every read.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class ZendeskMobileApi : IZendeskMobileApi
    {
        private const string ApplicationIdKey = "application_id";
        private const string ClientIdKey = "client_id";
        private const string UrlKey = "url";
        private const string TicketTagsKey = "ticket_tags";
        private const string ArticleFiltersKey = "article_filters";

        public string ApplicationId { get; private set; }

        public string ClientId { get; private set; }

        public string Url { get; private set; }

        public ICollection<string> ArticleFilters { get; private set; }

        public ICollection<string> TicketTags { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(ApplicationIdKey))
            {
                ApplicationId = input[ApplicationIdKey].StringValue;
            }

            if (input.Contains(ClientIdKey))
            {
                ClientId = input[ClientIdKey].StringValue;
            }

            if (input.Contains(UrlKey))
            {
                Url = input[UrlKey].StringValue;
            }

            // Created before the check, so TicketTags is an empty list rather than null when the
            // key is missing, and a second read drops earlier tags.
            TicketTags = new List<string>();
            if (input.Contains(TicketTagsKey))
            {
                foreach (var item in input[TicketTagsKey].ArrayItems)
                {
                    // Items are appended in array order with duplicates kept; for example,
                    // ["vip","ios","vip"] yields three entries.
                    TicketTags.Add(item.StringValue);
                }
            }

            // Follows the same rule as the tags: always a fresh list, empty when article_filters
            // is absent.
            ArticleFilters = new List<string>();
            if (input.Contains(ArticleFiltersKey))
            {
                foreach (var item in input[ArticleFiltersKey].ArrayItems)
                {
                    ArticleFilters.Add(item.StringValue);
                }
            }
        }
    }
}
