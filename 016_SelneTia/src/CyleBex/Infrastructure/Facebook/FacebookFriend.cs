/*
 * Builds a friend record either from a loosely typed dictionary or from explicit strings.
 */
namespace SelneTia.CyleBex.Infrastructure.Facebook
{
    using System.Collections.Generic;

    public class FacebookFriend
    {
        private const string IdKey = "id";
        private const string NameKey = "name";
        private const string PictureKey = "picture";

        public FacebookFriend(object source)
        {
            var friend = source as IDictionary<string, object>;
            // A null or non-dictionary source is replaced by an empty dictionary, so every
            // property becomes an empty string.
            if (!(source is IDictionary<string, object>))
                friend = new Dictionary<string, object>();

            // Id is converted with ToString, so a numeric id such as 42 becomes "42". Name and
            // Picture must already be strings; any other value, such as a nested dictionary, gives
            // an empty string.
            Id = friend.ContainsKey(IdKey) ? (friend[IdKey] ?? string.Empty).ToString() : string.Empty;
            Name = friend.ContainsKey(NameKey) ? friend[NameKey] as string ?? string.Empty : string.Empty;
            Picture = friend.ContainsKey(PictureKey) ? friend[PictureKey] as string ?? string.Empty : string.Empty;
        }

        public FacebookFriend(string id, string name, string picture = "")
        {
            Id = id;
            Name = name;
            Picture = picture;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public string Picture { get; private set; }
    }
}
