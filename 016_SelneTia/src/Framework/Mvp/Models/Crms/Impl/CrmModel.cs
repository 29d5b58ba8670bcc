/*
 * Turns CRM items for the image popup and interstitial ad delivery methods into Crm objects and
 * queues the valid ones on the ILiveOpsModel; invalid ones are only logged. IsEnabled reads and
 * writes CoreTechContext.Crms directly.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.LiveOps;

namespace SelneTia.Framework.Mvp.Models.Crms.Impl
{
	public class CrmModel : AbstractCrmModel, ICrmModel
	{
		public bool IsEnabled
		{
			get { return CoreTechContext.Crms.IsEnabled; }
			set { CoreTechContext.Crms.IsEnabled = value; }
		}

		#region Overrides of AbstractCrmModel

		/// <summary>
		/// No removal handlers are registered, so OnCrmRemovedHandler gets no calls through these
		/// subscriptions.
		/// </summary>
		protected override void SubscribeToCrms()
		{
			SubscribeToAll<ICrmImagePopupDeliveryMethod>();
			SubscribeToAll<ICrmDisplayInterstitialAdDeliveryMethod>();
		}

		protected override void UnsubscribeFromCrms()
		{
			UnsubscribeFromAll<ICrmImagePopupDeliveryMethod>();
			UnsubscribeFromAll<ICrmDisplayInterstitialAdDeliveryMethod>();
		}

		protected override void OnCrmHandler(ICrmItem crmItem)
		{
			var crm = Builder.BuildCrm(crmItem);
			if (crm.IsValid)
			{
				// The ILiveOpsModel is looked up for each valid item rather than cached.
				Get<ILiveOpsModel>().QueueItem(crm);
			}
			else
			{
				Log.Debug(this, "Crm is not valid: DA: {0}, TA: {1}", crm.DisplayAction, crm.TargetAction);
			}
		}

		protected override void OnCrmRemovedHandler(ICrmItem crmItem)
		{
		}

		#endregion
	}
}
