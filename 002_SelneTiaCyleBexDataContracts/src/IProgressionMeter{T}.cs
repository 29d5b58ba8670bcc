namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Model of a progression meter.
    /// </summary>
    public interface IProgressionMeter<T> : IProgressionMeter
    {
        /// <summary>
        /// The reward to be given.
        /// </summary>
        T Reward { get; }
    }
}
