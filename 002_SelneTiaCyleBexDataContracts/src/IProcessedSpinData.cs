namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Reply to a processed spin: the same data as a settled bet.
    /// </summary>
    public interface IProcessedSpinData : IBetSettledData
    {
    }
}
