/*
 * End location pointing at one game configuration.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.LiveOps.EndLocations.Impl
{
    public class LiveOpsGameEndLocation : LiveOpsEndLocation, ILiveOpsGameEndLocation
    {
        public LiveOpsGameEndLocation(IGameConfiguration game)
        {
            Game = game;
        }

        public IGameConfiguration Game { get; private set; }

        /// <summary>
        /// Copies the reference to the same game; the new object starts with its own state, not the
        /// source's.
        /// </summary>
        public override ILiveOpsEndLocation Clone()
        {
            return new LiveOpsGameEndLocation(Game);
        }
    }
}
