/*
 * Records a coin CRM click without leaving the state. It dismisses only after OnDismiss has
 * brought the displayed wallet balance up to date.
 */
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models;
using UnityEngine.Scripting;

namespace SelneTia.Framework.Mvp.Presenters.Crm
{
    public class CrmImageCoinsPresenter : GenericCrmPresenter
    {
        #region Private Properties

        private WalletModel WalletModel
        {
            get { return Locator.Get<WalletModel>(); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Overrides the base to skip Back, so the view stays up while its coin animation runs.
        /// </summary>
        public override void Clicked(IDictionary<string, string> data)
        {
            CrmModel.ClickCrm(data);
        }

        public void OnDismiss()
        {
            WalletModel.SynchronizeDisplayBalance();
            Dismiss();
        }

        #endregion
    }
}
