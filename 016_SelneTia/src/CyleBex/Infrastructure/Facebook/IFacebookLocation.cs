/*
 * Describes a Facebook location by its id and display name.
 */
namespace SelneTia.CyleBex.Infrastructure.Facebook
{
    public interface IFacebookLocation
    {
        string Id { get; }
        string Name { get; }
    }
}
