/*
 * An end location that points at a game category.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmGameCategoryEndLocation : ICrmEndLocation
    {
        GameCategory GameCategory { get; }
    }
}
