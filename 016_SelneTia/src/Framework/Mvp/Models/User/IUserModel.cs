/*
 * Holds the player's bindable experience, level list and platform account id, plus account status,
 * with ResetUser to reset the user.
 */
using SelneTia.CyleBex.DataContracts;
using System.Collections.Generic;

namespace SelneTia.Framework.Mvp.Models.User
{
    public interface IUserModel : IModel
    {
        BindableProperty<IPlayerExperience> UserExperience { get; }

		BindableProperty<List<ILevel>> UserLevels { get; }

		BindableProperty<string> PlatformAccountId { get; }

		IAccountStatus AccountStatus { get; }

		void ResetUser();
    }
}
