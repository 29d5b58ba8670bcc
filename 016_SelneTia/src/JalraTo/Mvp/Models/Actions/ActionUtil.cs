/*
 * Injects the screen presenter and model locator into an action according to which dependency
 * interfaces it implements. An action may get both, one or neither, and a null action matches
 * neither check.
 */
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Actions
{
    public class ActionUtil
    {
        public static void Decorate(IAction action, IBaseScreenPresenter baseScreenPresenter, IModelLocator locator)
        {
            if (action is IPresenterDependentAction)
            {
                var actionInstance = (IPresenterDependentAction) action;
                actionInstance.BaseScreenPresenter = baseScreenPresenter;
            }

            if (action is ILocatorDependentAction)
            {
                var actionInstance = (ILocatorDependentAction) action;
                actionInstance.Locator = locator;
            }
        }
    }
}
