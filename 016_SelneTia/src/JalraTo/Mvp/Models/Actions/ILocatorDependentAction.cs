/*
 * Lets an action be handed a model locator through a write-only property.
 */
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Actions
{
    public interface ILocatorDependentAction
    {
        IModelLocator Locator { set; }
    }
}
