/*
 * Console commands that read from and act on the concrete Facebook model and the display-name
 * formatter. One command gathers every field of the current user into a single multi-line log
 * entry. Others log the login flag, log the user out, or run the formatter on names typed at the
 * console. Each command resolves the model afresh through the inherited Get, so the model locator
 * must be set before any of them runs; the class keeps no state of its own.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Facebook;
using Selderen.CommandHandlerSystem;
using SelneTia.Framework.Mvp.Models.Facebook.Impl;
using FacebookModel = SelneTia.Framework.Mvp.Models.Facebook.Impl.FacebookModel;

namespace SelneTia.Framework.Debugging.Commands.Models
{
    public class FacebookModelDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Facebook", Description = "Logs the current users facebook information")]
        public void PrintUser()
        {
            // The user is fetched once, and every line below reads its fields through Value,
            // including the nested Location's Id and Name.
            var user = Get<FacebookModel>().User;
            // Starts empty and gains one "Label: value" part per field, each part after the first
            // beginning with a newline, so the whole record goes out as one log entry rather than
            // one entry per field.
            var output = string.Empty;
            output += string.Format("Id: {0}", user.Value.Id);
            output += string.Format("\nName: {0}", user.Value.Name);
            output += string.Format("\nFirstName: {0}", user.Value.FirstName);
            output += string.Format("\nLastName: {0}", user.Value.LastName);
            output += string.Format("\nLink: {0}", user.Value.Link);
            output += string.Format("\nGender: {0}", user.Value.Gender);
            output += string.Format("\nEmail: {0}", user.Value.EMail);
            output += string.Format("\nLocale: {0}", user.Value.Locale);
            output += string.Format("\nBio: {0}", user.Value.Bio);
            output += string.Format("\nBirthday: {0}", user.Value.Birthday);
            output += string.Format("\nProfileImageUrl: {0}", user.Value.ProfileImageUrl);
            output += string.Format("\nLargeProfileImageUrl: {0}", user.Value.LargeProfileImageUrl);
            output += string.Format("\nTimeZone: {0}", user.Value.TimeZone);
            output += string.Format("\nLocation Id: {0}", user.Value.Location.Id);
            output += string.Format("\nLocation Name: {0}", user.Value.Location.Name);
            // Uses the formatter overload that takes the whole user object, unlike the two string
            // overloads used by the commands further down.
            output += string.Format("\nDisplay Name: {0}", FacebookUserUtility.GetDisplayName(user.Value));

            // Name is the runtime class name, so every entry from this class is tagged
            // "FacebookModelDebugCommand".
            Log.Info(Name, "User: {0}", output);
        }

        [CommandHandler(Group = "Facebook", Description = "Is the user logged in")]
        public void PrintIsLoggedIn()
        {
            Log.Info(Name, "IsLoggedIn: {0}", Get<FacebookModel>().IsLoggedIn);
        }

        [CommandHandler(Group = "Facebook", Description = "Logs the user out of facebook")]
        public void FacebookLogout()
        {
            Get<FacebookModel>().Logout();
        }

        /// <summary>
        /// Both names go straight to the two-string formatter overload and are not checked or
        /// trimmed here.
        /// </summary>
        [CommandHandler(Group = "Facebook", Description = "Formats a full name to a display name, requires a first and last name")]
        public void PrintDisplayName(string firstName, string lastName)
        {
            Log.Info(Name, "DisplayName: {0}", FacebookUserUtility.GetDisplayName(firstName, lastName));
        }

        /// <summary>
        /// Takes the whole name as one string, so the formatter works out the parts itself, unlike
        /// the two-argument command above.
        /// </summary>
        [CommandHandler(Group = "Facebook", Description = "Formats a full name to a display name, requires a full name")]
        public void PrintDisplayNameFull(string fullName)
        {
            Log.Info(Name, "DisplayName: {0}", FacebookUserUtility.GetDisplayName(fullName));
        }
    }
}
