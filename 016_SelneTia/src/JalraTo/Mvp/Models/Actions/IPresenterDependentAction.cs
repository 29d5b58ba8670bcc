/*
 * Lets an action be handed the screen presenter through a write-only property.
 */
namespace SelneTia.JalraTo.Mvp.Models.Actions
{ 
    public interface IPresenterDependentAction
    {
        IBaseScreenPresenter BaseScreenPresenter { set; }
    }
}
