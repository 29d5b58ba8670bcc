/*
 * Holds the maintenance-mode flag, the only property with a setter among these contracts.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IMaintenanceModel
    {
        bool MaintenanceModeActive { get; set; }
    }
}
