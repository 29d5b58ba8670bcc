/*
 * Crm subtype for banners that reports show and click events to the wrapped CRM item with
 * CrmAction.None.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;

namespace SelneTia.Framework.Mvp.Models.Crms.Data
{
	public class CrmBanner : Crm, ICrmBanner
	{
		public CrmBanner(ICrmItem crmItem, ILiveOpsDisplayAction displayAction, IEnumerable<ILiveOpsTargetAction> targetAction, IEnumerable<ILiveOpsEndLocation> endLocation = null) : base(crmItem, displayAction, targetAction, endLocation)
		{
		}

		public CrmBanner(ICrmItem crmItem, ILiveOpsDisplayAction displayAction, ILiveOpsTargetAction targetAction, ILiveOpsEndLocation endLocation = null) : base(crmItem, displayAction, targetAction, endLocation)
		{
		}

		public void ShowBanner()
		{
			CrmItem.Shown(CrmAction.None);
		}

		public void ClickBanner()
		{
			// Target actions are reset before the click is reported to the item.
			ResetTargetActions();
			CrmItem.Clicked(null, CrmAction.None);
		}
	}
}
