namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Describes the box award.
    /// </summary>
    public interface ICollectablesBoxAward
    {
        /// <summary>
        /// Gets the unique ID of an album related to the award.
        /// </summary>
        /// <value>The album id.</value>
        int AlbumId { get; }

        /// <summary>
        /// Gets the unique ID of a tier related to the award.
        /// </summary>
        /// <value>The tier id.</value>
        int TierId { get; }

        /// <summary>
        /// Gets the description of the award.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }
    }
}
