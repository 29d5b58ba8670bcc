using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.Framework.Debugging.Commands.Models
{
	/// <summary>
	/// All three handlers only read IErrorModel and never change error state.
	/// </summary>
	public class ErrorModelDebugCommand : DebugCommand
	{
		#region Command Handlers

		/// <summary>
		///     Debugging command to log whether an error is being displayed or not
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Is an error being displayed")]
		public void PrintIsErrorDisplayed()
		{
			// IsDisplayingError and IsDisplayingNetworkLoss are wrapped values read through
			// .Value. IsEnable below is a plain property.
			Log.Info(Name, "IsErrorDisplayed: {0}", Get<IErrorModel>().IsDisplayingError.Value);
		}

		/// <summary>
		///     Debugging command to log whether a network loss view is being displayed or not
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Is a network loss message being displayed")]
		public void PrintIsNetworkLossDisplayed()
		{
			Log.Info(Name, "IsNetworkLossDisplayed: {0}", Get<IErrorModel>().IsDisplayingNetworkLoss.Value);
		}

		/// <summary>
		///     This method is used to print the State of error enabled
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Are errors enabled")]
		public void PrintErrorsAreEnabled()
		{
			Log.Info(Name, "IsEnable: {0}", Get<IErrorModel>().IsEnable);
		}

		#endregion
	}
}
