/*
 * Push message that pairs a jackpot status with its win info.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IJackpotWinInfoPush
    {
        IJackpotStatus Jackpot { get; }
        IJackpotWinInfo WinInfo { get; }
    }
}
