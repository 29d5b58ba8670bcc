/*
 * Closes the generic animation event system and its callback over
 * CollectablesInGameButtonParameter, adding no members of their own.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    using SelneTia.JalraTo.Mvp.Views.Animations;

    public sealed class CollectablesGameNavigationViewAnimationEventSystem : AbstractAnimationEventSystem<CollectablesInGameButtonParameter>
    {
    }

    public sealed class CollectablesGameNavigationViewAnimationEventSystemCallback : AbstractAnimationEventSystemCallback<CollectablesInGameButtonParameter>
    {
    }
}
