/*
 * A Recovery debug command that fetches the game assets model through Get and calls
 * CorruptRecoveryData on it, with no arguments and no result.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.Framework.Debugging;

namespace SelneTia.JalraTo.Debugging.Commands
{
	public class CorruptRecoveryFileDebugCommand : DebugCommand
	{
		[CommandHandler(Group = "Recovery", Description = "Corrupt Recovery File")]
		public void CorruptRecoveryFile()
		{
			var gameAssetsModel = Get<ICashmanGameAssetsModel>();
			gameAssetsModel.CorruptRecoveryData();
		}
	}
}
