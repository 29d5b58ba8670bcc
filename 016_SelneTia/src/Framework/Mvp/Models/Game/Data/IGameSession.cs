using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Game.Data
{
    /// <summary>
    /// IGameSession is responsible for holding all relevant <see cref="IGameConfiguration"/> configurations for including,
    /// <see cref="Game"/> configuration, <see cref="GameTile"/> configuration, <see cref="Configuration"/> and <see cref="Bet"/>
    /// configuration. This session is created and sent to the GDK to communicate with it to define the
    /// setting that the slot will run with.
    /// </summary>
    public interface IGameSession
    {
        /// <summary>
        /// Required metadata for cashier.
        /// </summary>
        int TileId { get; }

        /// <summary>
        /// Asset configuration data.
        /// </summary>
        IGameTile GameTile { get; }

        /// <summary>
        /// Game configuration data.
        /// </summary>
        IGameConfiguration Game { get; }

        /// <summary>
        /// Bet configuration data;
        /// </summary>
        IBetConfiguration Bet { get; }

        /// <summary>
        /// Dynamic configuration data attached to a <see cref="IGameTile"/>.
        /// </summary>
        ISelectedGameConfigurationDecorator Configuration { get; }

        /// <summary>
        /// Token is the one settable property, so the session is not immutable.
        /// </summary>
        long Token { get; set; }

        /// <summary>
        /// Check HasConfiguration before reading Configuration.
        /// </summary>
        void SetConfiguration(ISelectedGameConfigurationDecorator configuration);
        bool HasConfiguration { get; }
        string ToString();
    }
}
