/*
 * Debug commands for CRM messages: one logs whether the CRM model is enabled, the other builds a
 * hard-coded interstitial-advert CRM and publishes it through the CoreTech context's Router, so it
 * can be exercised without server data.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Crms;

namespace SelneTia.Framework.Debugging.Commands.Models
{
	public class CrmModelDebugCommand : DebugCommand
	{
		#region Command Handlers

		/// <summary>
		///     Debugging command to log whether CRMs are enabled or not
		/// </summary>
		[CommandHandler(Group = "Crms", Description = "Are Crms enabled")]
		public void PrintCrmIsEnabled()
		{
			Log.Info(Name, "IsEnabled: {0}", Get<ICrmModel>().IsEnabled);
		}

		[CommandHandler(Group = "Crms", Description = "Are Crms enabled")]
		public void DispatchInterstitialAdvert()
		{
			ICrm fakeCrm = new FakeInterstitialAdvert();
			GetCoreTechContext().Router.Publish(fakeCrm);
		}

		#endregion

		/// <summary>
		/// Fixed test CRM in which every property returns a constant; IsDefault is never set and
		/// stays false.
		/// </summary>
		private class FakeInterstitialAdvert : ICrm
		{
			public FakeInterstitialAdvert()
			{ }

			private readonly ICrmDeliveryMethod _fakeCrmDeliveryMethod = new FakeCrmDeliveryMethod();

			public string Json => "{\"type\":\"exmaple\"}";

			public int? ExpiryInPerUser => 42;

			public string OfferId => null;

			public int Priority => 0;

			public int? Expiration => 0;

			public int Delay => 0;

			/// <summary>
			/// The as cast always succeeds because FakeCrmDeliveryMethod implements that interface,
			/// and the same instance is returned on every read.
			/// </summary>
			public ICrmDeliveryMethod DeliveryMethod => _fakeCrmDeliveryMethod as ICrmDisplayInterstitialAdDeliveryMethod;

			public bool IsDefault { get; private set; }

			private class FakeCrmDeliveryMethod : ICrmDisplayInterstitialAdDeliveryMethod
			{
				public FakeCrmDeliveryMethod()
				{}

				public CrmDeliveryType Type => CrmDeliveryType.DisplayInterstitialAd;

				/// <summary>
				/// Unlike DeliveryMethod, each read of Target creates a new blank target, whose
				/// TargetId is never set and stays null.
				/// </summary>
				public ICrmTarget Target => new FakeCrmBlankTarget();

				public string RawType => null;
				public string OfferId => "A FANTASTIC OFFER";

				private class FakeCrmBlankTarget : ICrmBlankTarget
				{
					public FakeCrmBlankTarget()
					{}

					public CrmTargetType Type => CrmTargetType.BlankCrmTarget;

					public string RawType => null;

					public string Token => null;

					public ICrmEndLocation EndLocation => null;

					public int? TargetId { get; private set; }
				}
			}
		}
	}
}
