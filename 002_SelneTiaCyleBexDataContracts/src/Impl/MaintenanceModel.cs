/*
 * Carries one settable flag that says whether maintenance mode is on.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class MaintenanceModel : IMaintenanceModel
    {
        public bool MaintenanceModeActive { get; set; }
    }
}
