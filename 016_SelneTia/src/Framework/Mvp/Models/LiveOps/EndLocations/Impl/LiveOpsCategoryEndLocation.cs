/*
 * End location pointing at a game category.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.LiveOps.EndLocations.Impl
{
    public class LiveOpsCategoryEndLocation : LiveOpsEndLocation, ILiveOpsCategoryEndLocation
    {
        public LiveOpsCategoryEndLocation(GameCategory category)
        {
            Category = category;
        }

        public GameCategory Category { get; private set; }

        /// <summary>
        /// Builds a new instance with the same category; the copy gets its own private state field
        /// rather than the source's.
        /// </summary>
        public override ILiveOpsEndLocation Clone()
        {
            return new LiveOpsCategoryEndLocation(Category);
        }
    }
}
