/*
 * Immutable id and name pair implementing IFacebookLocation, with both values stored exactly as
 * passed to the constructor.
 */
namespace SelneTia.CyleBex.Infrastructure.Facebook
{
    public class FacebookLocation : IFacebookLocation
    {
        public FacebookLocation(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; private set; }
        
        public string Name { get; private set; }
    }
}
