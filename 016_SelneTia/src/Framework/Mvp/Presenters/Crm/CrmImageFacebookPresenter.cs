/*
 * On a click, it first tells listeners. If the user is already signed in it exits the state;
 * otherwise it waits one frame, then goes to the Facebook login settings and records the click.
 */
using System;
using System.Collections;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.Framework.Mvp.Models.Facebook;
using UnityEngine.Scripting;

namespace SelneTia.Framework.Mvp.Presenters.Crm
{
    public class CrmImageFacebookPresenter : GenericCrmPresenter
    {
        public event Action OnClicked;

        public override void Clicked()
        {
            if (OnClicked != null)
            {
                OnClicked();
            }
            if (Locator.Get<Models.Facebook.FacebookModel>().IsSignedIn)
            {
                Dispatch(StateMachineEvents.Triggers.ToExit);
            }
            else
            {
                // Only this path records the CRM click; the signed-in path exits without calling
                // ClickCrm.
                Scheduler.Instance.SubmitCoroutine(WaitAFrameAndDispatch());
            }
        }

        private IEnumerator WaitAFrameAndDispatch()
        {
            yield return null;
            Dispatch(StateMachineEvents.Triggers.ToSettingsFacebookLogin);
            CrmModel.ClickCrm(null);
        }
    }
}
