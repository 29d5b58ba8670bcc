/*
 * Base for notifications whose constructor fixes the policy type, an enum value that pairs each
 * notification with a notification policy.
 */
using System;
using SelneTia.Framework.Mvp.Models.Notifications;

namespace SelneTia.JalraTo.Mvp.Models.Notifications
{
    public abstract class AbstractCashmanNotification : INotification
    {
        protected AbstractCashmanNotification(Enum policyType)
        {
            PolicyType = policyType;
        }

        #region INotification

        public Enum PolicyType{ get; private set; }
        #endregion
    }
}
