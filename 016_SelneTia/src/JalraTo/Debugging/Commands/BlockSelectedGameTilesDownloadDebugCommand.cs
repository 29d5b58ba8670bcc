/*
 * Toggles whether the debug asset bundle scheduler blocks downloads of selected game tiles, and
 * logs the result.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Debugging;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle.Debugging;
using SelneTia.Framework.Debugging;
using UnityEngine;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class BlockSelectedGameTilesDownloadDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Tile Download", Description = "Toggle Selected GameTile Download")]
        public void ToggleBlockOnSelectedTiles()
        {
            DebugAssetBundleScheduler.BlockSelectedTitles = !DebugAssetBundleScheduler.BlockSelectedTitles;
            // When blocking is on, the log also lists the blockable token matches joined with
            // commas; when off, it prints only a fixed message.
            string blockingString = !DebugAssetBundleScheduler.BlockSelectedTitles
                ? ">> Blocking Game Tiles OFF"
                : string.Format(">> Blocking Game Tiles ON: {0}", string.Join(",", DebugAssetBundleScheduler.BlockableTokenMatches));

            UnityEngine.Debug.Log(blockingString);
        }
    }
}
