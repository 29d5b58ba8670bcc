/*
 * Leaves the recovery screen only when two conditions hold: the two-second message timer started
 * in OnEnable has expired, and GdkModel reports a recovery status other than Entered. Whichever of
 * the two comes last calls OnComplete. OnComplete dispatches ToGame on success or
 * GameRecoveryFailed on the listed errors, then logs the status to analytics. OnEnable applies the
 * current status right after subscribing, so a recovery that finished before the screen appeared
 * is still seen.
 */
using System.Collections;
using Elrorex.Gdk;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Gdk;
using SelneTia.Framework.StateMachine;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Recovery
{
    public class RecoveryEnteredPresenter: PresenterBehaviour
    {
        /// <summary>
        /// Starts as Entered; any other value makes HasCompletedRecovery true.
        /// </summary>
        private RecoveryStatus _recoveryStatus = RecoveryStatus.Entered;

        public void OnEnable()
        {
            CoroutineScheduler.Instance.RunCoroutine(ExpireMessage());
            GdkModel.RecoveryStatusChanged += OnRecoveryStatusChanged;
            OnRecoveryStatusChanged(GdkModel.CurrentRecoveryStatus);
        }

        public void OnDisable()
        {
            GdkModel.RecoveryStatusChanged -= OnRecoveryStatusChanged;
        }

        private GdkModel GdkModel => Locator.Get<GdkModel>();

        private bool HasExpired { get; set; }

        private IEnumerator ExpireMessage()
        {
            yield return new WaitForSeconds(2);
            HasExpired = true;
            if (HasCompletedRecovery)
            {
                OnComplete();
            }
        }

        private bool HasCompletedRecovery => _recoveryStatus != RecoveryStatus.Entered;

        private void OnRecoveryStatusChanged(RecoveryStatus status)
        {
            _recoveryStatus = status;

            // Once the timer has expired, every further status change to a value other than
            // Entered calls OnComplete again.
            if (HasCompletedRecovery && HasExpired)
            {
                OnComplete();
            }
        }
        
        private void OnComplete()
        {
            switch (_recoveryStatus)
            {
                case RecoveryStatus.RecoveryPoint:
                case RecoveryStatus.Complete:
                    Dispatch(StateMachineEvents.Triggers.ToGame);
                    break;
                case RecoveryStatus.CorruptedRecoveryBlob:
                case RecoveryStatus.UnknownError:
                case RecoveryStatus.DecryptionFailed:
                case RecoveryStatus.MaxRetriesReached:
                case RecoveryStatus.TimeOut:
                case RecoveryStatus.FatalError:
                    Dispatch(StateMachineEvents.Triggers.GameRecoveryFailed);
                    break;
                // Statuses not listed, Entered included, dispatch nothing but are still logged
                // below.
                default:
                    break;
            }
            AnalyticsModel.LogGDKRecoveryStatus((int)_recoveryStatus);
        }
    }
}
