/*
 * Holds at most one in-lobby special-offer banner CRM. Each valid item of that delivery method
 * replaces the current banner and raises ShowBanner, and any removal notification clears it and
 * raises HideBanner.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.Framework.Mvp.Models.Crms.Data;

namespace SelneTia.Framework.Mvp.Models.Crms.Impl
{
	public class CrmBannerModel : AbstractCrmModel, ICrmBannerModel
	{
		public event Action ShowBanner;
		public event Action HideBanner;

		public ICrmBanner Crm { get; private set; }

		/// <summary>
		/// False before the first valid item and after any removal.
		/// </summary>
		public bool HasBanner => !(Crm == null);

		private void SetPendingCrm(CrmBanner crm)
		{
			Crm = crm;

			if (ShowBanner != null)
				ShowBanner.Invoke();
		}

		private void RemovePendingCrm()
		{
			Crm = null;

			if (HideBanner != null)
				HideBanner.Invoke();
		}

		#region Overrides of AbstractCrmModel

		protected override void SubscribeToCrms()
		{
			SubscribeToAll<ICrmInLobbyImageSpecialOfferBannerDeliveryMethod>();
			SubscribeToRemovingAll<ICrmInLobbyImageSpecialOfferBannerDeliveryMethod>();
		}

		protected override void UnsubscribeFromCrms()
		{
			UnsubscribeFromAll<ICrmInLobbyImageSpecialOfferBannerDeliveryMethod>();
			UnsubscribeFromRemovingAll<ICrmInLobbyImageSpecialOfferBannerDeliveryMethod>();
		}

		protected override void OnCrmHandler(ICrmItem crmItem)
		{
			var crm = Builder.BuildCrmBanner(crmItem);
			// An invalid item leaves the current banner unchanged and is only written to the debug
			// log.
			if (crm.IsValid)
			{
				SetPendingCrm(crm);
			}
			else
			{
				Log.Debug(this, "CrmBanner is not valid: DA: {0}, TA: {1}", crm.DisplayAction, crm.TargetAction);
			}
		}

		/// <summary>
		/// Whichever item was removed, the current banner is cleared and HideBanner fires, even
		/// when no banner was set.
		/// </summary>
		protected override void OnCrmRemovedHandler(ICrmItem crmItem)
		{
			RemovePendingCrm();
		}

		#endregion
	}
}
