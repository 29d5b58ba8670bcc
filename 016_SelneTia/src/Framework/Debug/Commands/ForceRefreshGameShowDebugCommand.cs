/*
 * Debug command that finds the object tagged as the carousel and forces a refresh of every active
 * show-case behaviour under it. Each ForceUpdate coroutine is handed to the shared
 * CoroutineScheduler in the lobby group, not run on this behaviour.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using JalraTo.Carousel;
    using Selderen.CommandHandlerSystem;
    using SelneTia.JalraTo.Utilities.CoroutineScheduler;
    using SelneTia.Framework.Mvp.Models.Assets;
    using UnityEngine;

    public class ForceRefreshGameShowDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Force GameShowCase refresh")]
        public void DebugGameShowRefreshTab()
        {
            GameObject carousel = GameObject.FindGameObjectWithTag(AssetUtility.TagSettings.GetTagByName(SerializedObject.TagSettings.Tag.Carousel));

            // Nothing happens when no object carries the carousel tag.
            if (carousel != null)
            {
                var childCarousels = carousel.GetComponentsInChildren<CashManShowCaseBehaviour>();

                foreach (var childCarouself in childCarousels)
                {
                    // Only components whose own GameObject is switched on are refreshed.
                    if (childCarouself.gameObject.activeSelf)
                    {
                        CoroutineScheduler.Instance.RunCoroutine(
                            childCarouself.ForceUpdate(),
                            CoroutineScheduler.CoroutineGroupType.LobbyGroup);
                    }
                }
            }
        }
    }
}
