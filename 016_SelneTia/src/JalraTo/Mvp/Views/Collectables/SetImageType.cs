/*
 * Chooses between the background and foreground set image.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    public enum SetImageType
    {
        Background,
        Foreground
    }
}
