/*
 * Evaluates an error string and reports the outcome as a bool.
 */
namespace SelneTia.JalraTo.Mvp.Components.ErrorHandlers
{
    public interface IErrorHandler
    {
        bool Evaluate(string error);
    }
}
