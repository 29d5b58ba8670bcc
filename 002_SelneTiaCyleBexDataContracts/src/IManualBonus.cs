/*
 * A bonus that adds only an IsReady flag to IBonus.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IManualBonus : IBonus
    {
        bool IsReady { get; }
    }
}
