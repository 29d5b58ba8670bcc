/*
 * Adds a UserModel accessor on top of BonusPresenter; it is looked up from Locator on each access
 * and is virtual so subclasses can replace it.
 */
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.Presenters;
using SelneTia.CyleBex.Domain.ProductStore;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.StateMachine;
using SelneTia.Framework.Mvp.Models.User;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public abstract class RewardPresenter : BonusPresenter
    {
        protected virtual UserModel UserModel => Locator.Get<UserModel>();
    }
}
