/*
 * Read access to the current player, profile, experience, balance, tokens and Facebook user. Only
 * LanguageCode is settable, and three events signal updates, user changes and language changes.
 */
namespace SelneTia.CyleBex.Integration.User
{
    using System;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Infrastructure.Facebook;

    public interface IUserService
    {
        IPlayer Player { get; }
        IPlayerProfile Profile { get; }
        IPlayerExperience Experience { get; }
        long Balance { get; }
        string LanguageCode { get; set; }
        string ApiToken { get; }
        string PlatformAccountId { get; }
        IFacebookUser FacebookUser { get; }

        event Action Updated;
        event Action<IPlayer> UserChanged;
        event Action LanguageUpdated;
    }
}
