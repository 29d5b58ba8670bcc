/*
 * Additions to the user model: highest loaded level, game account id and account status.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.User;

namespace SelneTia.JalraTo.Mvp.Models.User
{
    public interface ICashmanUserModel : IUserModel
    {
        long HighestLoadedLevel { get; }
        string GameAccountId { get; }
        IAccountStatus AccountStatus { get; }
    }
}
