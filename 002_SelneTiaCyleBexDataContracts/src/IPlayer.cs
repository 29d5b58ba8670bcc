/*
 * The player as these contracts carry it: token and ids, coin and vault balances, experience,
 * lightning, contact and locale, loyalty, tutorial flag, multiplier info and login type.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IPlayer
    {
        string ApiToken { get; }

        string PlatformAccountId { get; }

        string GameAccountId { get; }

        long Balance { get; }

        long VaultBalance { get; }

        IPlayerExperience Experience { get; }

        ILightning Lightning { get; }

        string EmailAddress { get; }

        int LoyaltyLevelPosition { get; }

        long LoyaltyPoints { get; }

        string PreferredCurrency { get; }

        string Language { get; }

        bool Tutorial { get; }

        /// <summary>
        /// CashbackBalance, AllocatedXpMultiplier, RunningBetAverage and UpdateVersion are
        /// nullable, so callers must tell null apart from zero.
        /// </summary>
        long? CashbackBalance { get; }

        float? AllocatedXpMultiplier { get; }

        IRewardMultiplierInfo RewardMultiplierInfo { get; }

        string LoginType { get; }

        double? RunningBetAverage { get; }

        int? UpdateVersion { get; }

    }
}
