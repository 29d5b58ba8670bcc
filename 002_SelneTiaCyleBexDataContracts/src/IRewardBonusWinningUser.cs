/*
 * The winning user's name, image string and game account id.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IRewardBonusWinningUser
    {
        string Name { get; }
        string Image { get; }
        string GameAccountId { get; }
    }
}
