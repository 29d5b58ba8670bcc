/*
 * Passes consent requests, consent reviews and the review-availability flag straight to the GDPR
 * service on CoreTechContext and returns its promises unchanged. The model keeps no state of its
 * own.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Integration.GDPR;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.GDPR
{
	public class GDPRModel :
		global::SelneTia.Framework.Mvp.Model,
		IGDPRModel
	{
		private IGDPRService GdprService
		{
			get { return CoreTechContext.GDPR; }
		}

		public IPromise RequestConsent(Func<string, IPromise> popupDelegate = null)
		{
			return GdprService.RequestConsent(popupDelegate);
		}

		public IPromise ReviewConsent()
		{
			return GdprService.ReviewConsent();
		}

		public bool CanReviewConsent
		{
			get { return GdprService.CanReviewConsent; }
		}
	}
}
