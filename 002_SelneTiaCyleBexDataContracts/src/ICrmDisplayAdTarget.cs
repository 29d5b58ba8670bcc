/*
 * A CRM target that names an ad placement.
 */
namespace SelneTia.CyleBex.DataContracts
{
	public interface ICrmDisplayAdTarget : ICrmTarget
	{
		string PlacementName { get; }
	}
}
