namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// A game feature with icon, title and description texts.
    /// </summary>
    public interface IGameFeature
    {
        /// <summary>
        /// Gets the icon name.
        /// </summary>
        string IconName { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        string LocalisedDescription { get; }
    }
}
