/*
 * The same dialog calls as the callback-based model, but without callbacks: the show methods
 * return an int id for DissmissDialog, and SetLabel sets the decide, cancel and close labels.
 */
namespace SelneTia.JalraTo.Mvp.Models
{
    using CyleBex.Core.Promises;
    using global::SelneTia.Framework.Mvp;

    public interface INativeDialog
    {
        int ShowSelectDialog(string msg);

        int ShowSelectDialog(string title, string msg);

        int ShowSubmitDialog(string msg);

        int ShowSubmitDialog(string title, string msg);

        void DissmissDialog(int id);

        void SetLabel(string decide, string cancel, string close);
    }
}
