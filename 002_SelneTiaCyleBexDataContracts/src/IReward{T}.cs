namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// A reward definition containing value.
    /// </summary>
    /// <typeparam name="T">The type of the reward value.</typeparam>
    public interface IReward<T> : IReward
    {
        /// <summary>
        /// Gets the reward value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        T Value { get; }
    }
}
