using SelneTia.CyleBex.Context;

namespace SelneTia.Framework.Mvp
{
    /// <summary>
    /// A model that the model locator hands out through Get. The locator passes itself and the
    /// backend context to every model it holds before the models' init runs.
    /// </summary>
    public interface IModel
    {
        void Initialize(IModelLocator modelLocator, ICoreTechContext coreTechContext);
    }
}
