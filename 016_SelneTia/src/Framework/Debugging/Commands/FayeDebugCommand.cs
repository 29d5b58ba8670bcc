using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.Routing.Impl;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.Framework.Mvp.Models.Faye;

namespace SelneTia.Framework.Debugging.Commands
{
	public class FayeDebugCommand : DebugCommand
	{
		#region Properties

		/// <summary>
		///     The Service that's controlling the status.
		/// </summary>
		/// <returns>The data router routing service.</returns>
		public IDataRouterService Service
		{
			// Every publish goes through the instance this returns. The factory is only for when
			// no singleton exists yet.
			get { return CoreTechSingleton.GetOrAddSingletonObject(() => new DataRouterService()); }
		}

		#endregion

		#region Command Handlers

		/// <summary>
		///     Corrupts the Url we are using for Faye
		/// </summary>
		[CommandHandler(Group = "Faye", Description = "Corrupts the Url we are using for Faye")]
		public void CorruptFayeUrl()
		{
			// Points at hosts under the reserved .example domain, which never resolve. Enabled
			// stays true, so the client keeps using the broken address. ClubChannel is left null.
			Service.Publish<IFayeConfiguration>(new FayeConfigurationDemo
			{
				Url = "http://corrupted-url-faye.example:43000/faye",
				SecureUrl = "https://corrupted-url-faye.example:35000/faye",
				Channel = "/test",
				ClientChannel = "/client/test",
				Enabled = true
			});
		}

		/// <summary>
		///     Toggles the FAYE Service's IsDebug flag
		/// </summary>
		[CommandHandler(Group = "Faye", Description = "Toggle the FAYE Service IsDebug Flag")]
		public void ToggleFayeServiceIsDebug()
		{
			var appContext = ApplicationConfigurationStorage.Instance;
			var context = GetCoreTechContext();
			// Reads the flag from ApplicationConfigurationStorage but writes it to the context
			// from GetCoreTechContext. The log below reads the former.
			context.Faye.IsDebug = !appContext.CoreTechContext.Faye.IsDebug;

			Log.Info(this, "FAYE Service IsDebug: {0}", ApplicationConfigurationStorage.Instance.CoreTechContext.Faye.IsDebug);
		}

		/// <summary>
		///     Fixes a corrupted Url if set by the Corrupt Faye Url command
		/// </summary>
		[CommandHandler(Group = "Faye", Description = "Fixes a corrupted Url if set by the Corrupt Faye Url command")]
		public void RestoreFayeUrl()
		{
			// Restores by republishing whatever configuration IFayeModel currently holds.
			Service.Publish<IFayeConfiguration>(Get<IFayeModel>().FayeConfiguration);
		}

		#endregion

		/// <summary>
		/// Mutable IFayeConfiguration used only by CorruptFayeUrl.
		/// </summary>
		internal class FayeConfigurationDemo : IFayeConfiguration
		{
			#region Properties

			/// <summary>
			///     The Channel of the club
			/// </summary>
			public string ClubChannel { get; set; }

			/// <summary>
			///     The base Url of the FAYE web Service
			/// </summary>
			public string Url { get; set; }

			/// <summary>
			///     The secure Url of the FAYE web Service
			/// </summary>
			public string SecureUrl { get; set; }

			/// <summary>
			///     The Channel that the backend will Publish to
			/// </summary>
			public string Channel { get; set; }

			/// <summary>
			///     The Channel the client can Publish to
			/// </summary>
			public string ClientChannel { get; set; }

			/// <summary>
			///     Is FAYE enabled?
			/// </summary>
			public bool Enabled { get; set; }

			#endregion
		}
	}
}
