using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models.Application;

namespace SelneTia.Framework.Debugging.Commands.Models
{
	/// <summary>
	/// Each handler resolves IApplicationModel through Get on every call. Nothing is cached between
	/// commands.
	/// </summary>
	public class ApplicationModelDebugCommand : DebugCommand
	{
		#region Command Handlers

		/// <summary>
		///     Prints the Server Time
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Prints the Server Time")]
		public void PrintServerTime()
		{
			Log.Info(Name, "ServerTime: {0}", Get<IApplicationModel>().ServerTime);
		}

		/// <summary>
		///     Prints the Terms and Conditions
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Prints the Terms And Conditions Url")]
		public void PrintTermsAndConditionsUrl()
		{
			Log.Info(Name, "TermsAndConditionsUrl: {0}", Get<IApplicationModel>().TermsAndConditionsUrl);
		}

		/// <summary>
		///     Prints the Privacy Policy
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Prints the Privacy Policy Url")]
		public void PrintPrivatePolicyUrl()
		{
			Log.Info(Name, "PrivatePolicyUrl: {0}", Get<IApplicationModel>().PrivatePolicyUrl);
		}

		/// <summary>
		///     Prints the Reinit Interval
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Prints the Reinit Interval")]
		public void PrintReinitInterval()
		{
			Log.Info(Name, "ReinitInterval: {0}", Get<IApplicationModel>().ReinitInterval);
		}

		/// <summary>
		///     This method is used to print the InputEnabled debugging flag
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Logs if Input is enabled")]
		public void PrintInputEnabled()
		{
			// InputEnabled, UIEnabled and both locations are wrapped values read through .Value.
			// The other printed members are plain properties.
			Log.Info(Name, "InputEnabled: {0}", Get<IApplicationModel>().InputEnabled.Value);
		}

		/// <summary>
		///     This method is used to print the UIEnabled debugging flag
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Logs if UI is enabled")]
		public void PrintUIEnabled()
		{
			Log.Info(Name, "UIEnabled: {0}", Get<IApplicationModel>().UIEnabled.Value);
		}

		/// <summary>
		/// Displays the PreviousLocation
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Prints the previous analytical location")]
		public void PrintPreviousLocation()
		{
			Log.Info(Name, "PreviousLocation: {0}", Get<IApplicationModel>().PreviousLocation.Value);
		}

		/// <summary>
		/// Displays the CurrentLocation
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Prints the current analytical location")]
		public void PrintCurrentLocation()
		{
			Log.Info(Name, "CurrentLocation: {0}", Get<IApplicationModel>().CurrentLocation.Value);
		}

		/// <summary>
		/// Displays the variant of an AB Test
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Prints the current variant of any AB Test, requires the test name")]
		public void PrintABTestValue(string test)
		{
			// Null and empty results both give the warning, so a test whose variant is an empty
			// string looks the same as a missing test.
			string abTestValue = Get<IApplicationModel>().GetAbTestByKey(test);
			if (string.IsNullOrEmpty(abTestValue))
			{
				Log.Warn(Name, "Warning: Test of name {0} either doesn't exist is of null value", test);
			}
			else
			{
				Log.Info(Name, "GetAbTestByKey: {0}", abTestValue);
			}
		}

		/// <summary>
		///     This method is used to toggle the bool used for our InputEnabled debugging flag
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Toggle Input Enabled")]
		public void ToggleInputEnabled()
		{
			// The flag changes only through DisableInput or EnableInput, never by writing Value.
			// The log reads it back afterwards, so it shows the state those methods left.
			if (Get<IApplicationModel>().InputEnabled.Value)
			{
				Get<IApplicationModel>().DisableInput();
			}
			else
			{
				Get<IApplicationModel>().EnableInput();
			}
			
			Log.Info(Name, "InputEnabled: {0}", Get<IApplicationModel>().InputEnabled.Value);
		}

		/// <summary>
		///     This method is used to toggle the bool used for our UIEnabled debugging flag
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Toggle UI Enabled")]
		public void ToggleUIEnabled()
		{
			// Same pattern as ToggleInputEnabled, using the UI methods.
			if (Get<IApplicationModel>().UIEnabled.Value)
			{
				Get<IApplicationModel>().DisableUI();
			}
			else
			{
				Get<IApplicationModel>().EnableUI();
			}

			Log.Info(Name, "UIEnabled: {0}", Get<IApplicationModel>().UIEnabled.Value);
		}

		/// <summary>
		///     This method restarts the app just as our reinit does
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Restarts the application (simulates a reinit)")]
		public void RestartApplication()
		{
			// All restart behaviour lives in the model. This command adds nothing before or after
			// the call.
			Get<IApplicationModel>().RestartApplication();
		}

		/// <summary>
		///     This method quits the app
		/// </summary>
		[CommandHandler(Group = "Settings", Description = "Quits the application")]
		public void QuitApplication()
		{
			Get<IApplicationModel>().ApplicationQuit();
		}

		#endregion
	}
}
