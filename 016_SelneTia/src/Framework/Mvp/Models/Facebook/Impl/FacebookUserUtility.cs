/*
 * Builds short display names from Facebook user names. One form cuts the first name to a character
 * limit, adds "..." when it was cut, and appends the last name's initial. The other cuts a full
 * name the same way. Every overload relies on Truncate.
 */
using System;
using SelneTia.CyleBex.Infrastructure.Facebook;

namespace SelneTia.Framework.Mvp.Models.Facebook.Impl
{
    public static class FacebookUserUtility
    {
        public static string GetDisplayName(this IFacebookUser target, int characterLimit = 20)
        {
            return GetDisplayName(target.FirstName, target.LastName, characterLimit);
        }

        /// <summary>
        /// Both names must be non-empty, or the result is an empty string. With a limit of 20 and a
        /// 25-character first name, the first cut differs from the input, so it is recut to 17
        /// characters and "..." is added. Appending " " and the initial then gives 22 characters,
        /// because the limit covers only the first-name part.
        /// </summary>
        public static string GetDisplayName(string firstName, string lastName, int characterLimit = 20)
        {
            if (string.IsNullOrEmpty(firstName) == false && firstName.Length > 0 && string.IsNullOrEmpty(lastName) == false && lastName.Length > 0)
            {
                var name = Truncate(firstName, characterLimit);

                if (name != firstName)
                {
                    // then we didn't have space for the whole name, truncate it some more
                    name = Truncate(firstName, characterLimit - 3);
                    name += "...";
                }

                name += " ";
                name += lastName.Substring(0, 1); // add the first character of the last name
                return name;
            }

            return string.Empty;
        }

        /// <summary>
        /// With a limit of 20, a 25-character name becomes 17 characters plus "...", exactly 20. If
        /// the limit is below 3 and the name is cut, the recut passes a negative length, and
        /// Substring throws ArgumentOutOfRangeException.
        /// </summary>
        public static string GetDisplayName(string fullName, int characterLimit = 20)
        {
            if (string.IsNullOrEmpty(fullName) == false && fullName.Length > 0)
            {
                var name = Truncate(fullName, characterLimit);

                if (name != fullName)
                {
                    // then we didn't have space for the whole name, truncate it some more
                    name = Truncate(fullName, characterLimit - 3);
                    name += "...";
                }

                return name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Any other input is cut to its first
        /// min(length, limit) characters, so "Jonathan" with 4 gives "Jona".
        /// </summary>
        public static string Truncate(string value, int characterLimit)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return value.Substring(0, Math.Min(value.Length, characterLimit));
        }
    }
}
