/*
 * Shows the app-rating prompt and returns nothing to the caller.
 */
namespace SelneTia.CyleBex.Infrastructure.OS
{
    public interface IRatingMessageBox
    {
        void ShowRatingBox();
    }
}
