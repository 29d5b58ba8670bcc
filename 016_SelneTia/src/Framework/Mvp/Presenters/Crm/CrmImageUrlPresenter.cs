/*
 * Keeps the target URL from the CRM item and opens it on a click, before the base class records
 * the click and goes back.
 */
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Presenters.Crm
{
    public class CrmImageUrlPresenter : GenericCrmPresenter
    {
        private string _targetUrl;

        public override void Initialize(SelneTia.CyleBex.Domain.Crm.ICrmItem crm)
        {
            base.Initialize(crm);
            var urlTarget = crm.DeliveryMethod.Target as ICrmUrlTarget;
            _targetUrl = urlTarget.TargetUrl;
        }

        public override void Clicked()
        {
            Application.OpenURL(_targetUrl);
            base.Clicked();
        }
    }
}
