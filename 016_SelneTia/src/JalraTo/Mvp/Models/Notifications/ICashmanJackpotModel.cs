/*
 * Payload interfaces for slot notifications: jackpot wins, jackpot qualifying state, disabled
 * jackpots by game id, bonus wins, mission objectives, piggy bank balance and box deliveries, plus
 * a generic ICashmanNotification<T> that carries typed Data. Only IBoxDeliveryNotification and the
 * generic interface extend INotification, and the alias maps that name to the framework type.
 */
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.Framework.Mvp.Models.Notifications;
using INotification = SelneTia.Framework.Mvp.Models.Notifications.INotification;

namespace SelneTia.JalraTo.Mvp.Models.Notifications
{
    public interface ICashmanJackpotWinNotification
    {
        IWinInfoNotification WinInfoNotification { get; }
    }

    public interface ICashmanJackpotQualifyingNotification
    {
        bool IsQualifying { get; }
    }

    public interface ICashmanJackpotDisabledNotification
    {
        int GameId { get; }
    }

    public interface IBonusWinNotification
    {
        IRewardBonusWinInfo RewardBonusWinInfo { get; }
    }

    public interface ICashmanMissionNotification
    {
        bool IsObjectiveCompleted { get; }
    }

    public interface IBoxDeliveryNotification : INotification
    {
        IAlbum Album { get; }
        IBoxTier BoxTier { get; }
        BoxSource SourceType { get; }
    }

    /// <summary>
    /// Five notification policy kinds, matching the current-game jackpot, other players, piggy
    /// bank, missions and collectables.
    /// </summary>
    public enum CashmanNotificationPolicyTypes
    {
        CurrentGameJackpotPolicy,
        OtherPlayerPolicy,
        PiggyBankPolicy,
        MissionPolicy,
        CollectablesPolicy
    }

    public interface ICashmanPiggyBankNotification
    {
        /// <summary>
        /// The piggy bank percentage is held as a string, not as a number.
        /// </summary>
        string CurrentPercentageBalance { get; }
    }

    public interface ICashmanNotification<T> : INotification
    {
        T Data { get; }
    }
}
