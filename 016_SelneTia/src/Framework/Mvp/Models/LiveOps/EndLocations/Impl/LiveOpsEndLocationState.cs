/*
 * Internal states an end location can be in: ready or executed.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.EndLocations.Impl
{
    enum LiveOpsEndLocationState
    {
        Ready,
        Executed
    }
}
