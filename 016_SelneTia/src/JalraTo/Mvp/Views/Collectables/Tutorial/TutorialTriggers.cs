/*
 * Collectables tutorial animation triggers: bubble open, enter left or right, and exit.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables.Tutorial
{
    public enum TutorialTriggers
    {
        BubbleOpen,
        EnterLeft,
        EnterRight,
        Exit
    }
}
