/*
 * A piggy bank change: balance, percentage, display level, and whether to notify the user.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IPiggyBankUpdate
    {
        long CurrentBalance { get; }

        float CurrentPercentageBalance { get; }

        bool NotifyUser { get; }

        string DisplayLevel { get; }
    } 
}
