namespace SelneTia.Framework.Mvp
{
    /// <summary>
    /// Marks a model that the model locator hands out through Get; plain models and model
    /// behaviours found under the locator both carry it.
    /// </summary>
    public interface IModel
    {
    }
}
