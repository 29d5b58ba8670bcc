/*
 * Plain holder for the profile fields sent when connecting a Facebook account. Every field is a
 * string except Timezone, which is a nullable int so it can be left unset.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    public class ConnectFacebookRequest
    {
        public ConnectFacebookRequest() { }
        public string NetworkUserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Gender { get; set; }
        public string Locale { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Birthday { get; set; }
        public string Photo { get; set; }
        public string Currency { get; set; }
        public int? Timezone { get; set; }
    }
}
