/*
 * Reuses BetSettledData parsing unchanged, adding only the IProcessedSpinData contract.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class ProcessedSpinData : BetSettledData, IProcessedSpinData
    {
    }
}
