/*
 * Item states stored as the values of the Items maps, turned to and from strings by
 * ItemStateConverter during JSON reading and writing.
 */
namespace SelneTia.CyleBex.Collectables.Model
{
    public enum ItemState
    {
        UNCOLLECTED,
        COLLECTED,
        SHOWN
    }
}
