/*
 * A CRM target aimed at a game category.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmGameCategoryTarget : ICrmTarget
    {
        GameCategory GameCategory { get; }
    }
}
