/*
 * Shows the recovery-failed message for two seconds through the shared coroutine scheduler, then
 * dispatches ToGame unconditionally.
 */
using System.Collections;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.StateMachine;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Recovery
{
    public class RecoveryFailedPresenter: PresenterBehaviour
    {
        public void OnEnable()
        {
            Utilities.CoroutineScheduler.CoroutineScheduler.Instance.RunCoroutine(OnMessageExpired());
        }

        private IEnumerator OnMessageExpired()
        {
            yield return new WaitForSeconds(2);
            OnComplete();
        }

        private void OnComplete()
        {
            Dispatch(StateMachineEvents.Triggers.ToGame);
        }
    }
}
