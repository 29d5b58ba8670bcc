/*
 * One level's number, XP and reward as longs, plus a level-up popup flag.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILevel
    {
        long Number { get; }

        long Xp { get; }

        long Reward { get; }

        bool ShouldShowLevelUpPopUp { get; }
    }
}
