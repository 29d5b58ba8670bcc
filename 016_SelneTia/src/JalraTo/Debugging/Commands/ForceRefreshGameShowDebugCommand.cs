/*
 * Debug command that asks each active showcase behaviour under the carousel to refresh. It finds a
 * GameObject with the carousel tag taken from the tag settings, collects the
 * CashManShowCaseBehaviour components in its children, and calls SetForceUpdate on those whose own
 * GameObject is active.
 */
namespace SelneTia.JalraTo.Debugging.Commands
{
    using Carousel;
    using Framework.Debugging;
    using Mvp.Models.Assets;
    using Selderen.CommandHandlerSystem;
    using SerializedObject;

    public class ForceRefreshGameShowDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Carousel", Description = "Force GameShowCase refresh")]
        public void DebugGameShowRefreshTab()
        {
            var carouselGroup = UnityEngine.GameObject.FindGameObjectWithTag(AssetUtility.TagSettings.GetTagByName(TagSettings.Tag.Carousel));
            // If no object carries the tag, the command does nothing.
            if (carouselGroup != null)
            {
                var showCaseBehaviour = carouselGroup.GetComponentsInChildren<CashManShowCaseBehaviour>();
                foreach (var behaviour in showCaseBehaviour)
                {
                    if (behaviour.gameObject.activeSelf)
                    {
                        behaviour.SetForceUpdate();
                    }
                }
            }
        }
    }

}
