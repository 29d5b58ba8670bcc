/*
 * A read-only Facebook user profile. Every field is a string except Location, which is an
 * IFacebookLocation, and TimeZone, which is a float.
 */
using System;

namespace SelneTia.CyleBex.Infrastructure.Facebook
{
    public interface IFacebookUser
    {
        string Id { get; }
        string Name { get; }
        string FirstName { get; }
        string LastName { get; }
        string Link { get; }
        string Gender { get; }
        string EMail { get; }
        string Locale { get; }
        string Bio { get; }
        string Birthday { get; }
        string ProfileImageUrl { get; }
        string LargeProfileImageUrl { get; }
        IFacebookLocation Location { get; }
        float TimeZone { get; }
    }
}
