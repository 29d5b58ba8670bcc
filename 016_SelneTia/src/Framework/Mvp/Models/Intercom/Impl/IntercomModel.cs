using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Analytics;

namespace SelneTia.Framework.Mvp.Models.Intercom.Impl
{
	/// <summary>
	/// Wraps the support chat; it is enabled only when the configuration carries both an API key
	/// and an app id.
	/// </summary>
	public class IntercomModel : Model, IIntercomModel
	{
		#region Properties
		/// <summary>
		/// Returns whether or not this model is enabled or not.
		/// </summary>
		public bool IsEnabled
		{
			get;
			private set;
		}

		/// <summary>
		/// Sets whether or not intercom is visible.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return CoreTechContext.Intercom.LauncherVisible;
			}
			set
			{
				CoreTechContext.Intercom.LauncherVisible = value;
			}
		}

		/// <summary>
		/// Sets whether or not debug logs are enabled.
		/// </summary>
		public bool IsDebug
		{
			get
			{
				return CoreTechContext.Intercom.DebugLogs;
			}
			set
			{
				CoreTechContext.Intercom.DebugLogs = value;
			}
		}

		/// <summary>
		/// Sets the position of the launcher/unread notifications.
		/// </summary>
		public IntercomNotificationPosition Position
		{
			get
			{
				return CoreTechContext.Intercom.Position;
			}
			set
			{
				CoreTechContext.Intercom.Position = value;
			}
		}
		#endregion
		
		#region Overriden
		/// <summary>
		/// Init will listen to when init data comes through.
		/// </summary>
		protected override void Initialize()
		{
			// Configuration can arrive more than once, so the enabled state is re-checked each
			// time.
			CoreTechContext.Router.Subscribe<IConfiguration>(OnInitData);
		}

		/// <summary>
		/// Resets the active session to null
		/// </summary>
		public override void Reset()
		{
			CoreTechContext.Intercom.Reset();
		}

		/// <summary>
		/// Unsubscribes from init data and deinitializes intercom if it was enabled
		/// </summary>
		protected override void Dispose()
		{
			CoreTechContext.Router.Unsubscribe<IConfiguration>(OnInitData);

			// Deinitialize only if the last configuration enabled it, to match the enable state.
			if (IsEnabled)
			{
				CoreTechContext.Intercom.Deinitialize();
			}
		}
		#endregion

		#region Intercom Event Handlers
		void OnInitData(IConfiguration settings)
		{
			bool oldIsEnabled = IsEnabled;
			IsEnabled = IsValidConfiguration(settings.IntercomIo);

			// Only a change matters. Going from enabled to disabled deinitializes; going to
			// enabled changes only the flag.
			if(oldIsEnabled != IsEnabled)
			{
				// Don't initialize here, since that will show the unread message notification
				if (oldIsEnabled)
				{
					CoreTechContext.Intercom.Deinitialize();
				}
			}
		}
		#endregion

		#region Intercom management
		bool IsValidConfiguration(IIntercomIoConfiguration config)
		{
			return config != null && !string.IsNullOrEmpty(config.ApiKey) && !string.IsNullOrEmpty(config.AppId);
		}
		#endregion

		#region IIntercomModel implementation
		public void ShowConversationsList()
		{
			// The launcher is made visible before the view opens so the chat is shown with it.
			IsVisible = true;
			Get<IAnalyticsModel>().LogIntercomHistoryOpen();
			CoreTechContext.Intercom.ShowConversationsList();
		}

		public void ShowMessageComposer()
		{
			IsVisible = true;
			CoreTechContext.Intercom.ShowMessageComposer();
		}
		#endregion
	}
}
