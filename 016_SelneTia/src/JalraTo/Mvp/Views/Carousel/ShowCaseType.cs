/*
 * Showcase variants. Default is 0, so an unset value reads as Default.
 */
namespace SelneTia.JalraTo.Mvp.Views.Carousel
{
    public enum ShowCaseType
    {
        Default,
        HighRoller
    }
}
