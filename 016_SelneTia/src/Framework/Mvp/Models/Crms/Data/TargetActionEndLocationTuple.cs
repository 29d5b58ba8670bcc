using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;

namespace SelneTia.Framework.Mvp.Models.Crms.Data
{
    /// <summary>
    /// TargetActionEndLocationTuple is used primarily for JSON deserialization when declaring the ITargetActionFactory and
    /// IEndLocationFactory implementations in <see cref="SelneTia.Framework.Mvp.Models.LiveOps.Factories.Impl.TargetActionEndLocationFactory"/>.
    /// In the case of a CRM, <see cref="CrmTopperController"/> and <see cref="CrmTileController"/> reference this tuple via <see cref="CrmTopper.TargetActionEndLocationFactory"/>
    /// and <see cref="CrmTile.TargetActionEndLocationFactory"/> respectively to then create valid LiveOpScreens based on the UIElementType (i.e GenericMessageWheel)
    /// and ending location (i.e. CoinShop)
    /// </summary>
    public struct TargetActionEndLocationTuple
    {
        /// <summary>
        /// These are public fields rather than properties. Copying the struct copies only the two
        /// references, so the action and end location objects stay shared.
        /// </summary>
        public ILiveOpsTargetAction TargetAction;
        public ILiveOpsEndLocation EndLocation;
        
    }
}
