/*
 * A vault instance's id and its value.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IVaultInstance
    {
        int Id { get; }
        long Value { get; }
    }
}
