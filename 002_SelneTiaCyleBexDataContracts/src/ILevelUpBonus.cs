/*
 * A bonus that adds a nullable level delta and a levelled-up flag.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILevelUpBonus : IBonus
    {
        int? LevelDelta { get; }

        bool HasLevelledUp { get; }
    }
}
