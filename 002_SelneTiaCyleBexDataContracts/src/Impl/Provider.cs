/*
 * Reads a provider description made of four string fields: name, call endpoint, partner id and
 * client authorization URL. Each is copied only when its key exists and otherwise stays null.
 * Unlike LoneStarData, a key present with a JSON null value is not screened out and goes straight
 * to StringValue.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class Provider : IProvider
    {
        private const string NameKey = "name";
        private const string CallEndpointKey = "call_endpoint";
        private const string PartnerIdKey = "partner_id";
        private const string ClientAuthorizationUrlKey = "client_authorization_url";

        public string Name { get; private set; }
        public string CallEndpoint { get; private set; }
        public string PartnerId { get; private set; }
        public string ClientAuthorizationUrl { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(NameKey))
            {
                Name = input[NameKey].StringValue;
            }
            if (input.Contains(CallEndpointKey))
            {
                CallEndpoint = input[CallEndpointKey].StringValue;
            }
            if (input.Contains(PartnerIdKey))
            {
                PartnerId = input[PartnerIdKey].StringValue;
            }
            if (input.Contains(ClientAuthorizationUrlKey))
            {
                ClientAuthorizationUrl = input[ClientAuthorizationUrlKey].StringValue;
            }
        }
    }
}
