namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Model for a tip.
    /// </summary>
    public interface ITip
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name of the tip.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description of the tip.
        /// </value>
        string Description { get; }
    }
}
