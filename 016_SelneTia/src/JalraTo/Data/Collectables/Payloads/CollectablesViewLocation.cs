/*
 * Names which collectables screen to open at, the album or the inventory.
 */
namespace SelneTia.JalraTo.Data.Collectables.Payloads
{
    public enum CollectablesViewLocation
    {
        Album,
        Inventory
    }
}
