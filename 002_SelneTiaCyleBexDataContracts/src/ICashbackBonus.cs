/*
 * A bonus that adds lower and upper collect values, both stored as long integers.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICashbackBonus : IBonus
    {
        long MinCollectValue { get; }
        long MaxCollectValue { get; }
    }
}
