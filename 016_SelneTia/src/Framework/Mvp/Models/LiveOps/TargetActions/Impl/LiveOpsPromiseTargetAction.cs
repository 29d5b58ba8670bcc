/*
 * Gives target actions one fixed outcome promise that listeners can hold from construction;
 * assigning another promise forwards its success, failure and progress into it.
 */
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl
{
    public class LiveOpsPromiseTargetAction : ILiveOpsPromiseTargetAction
    {
        readonly IPromise _outcome = new Promise();
        public IPromise Outcome
        {
            get { return _outcome; }
            set
            {
                value.Then(_outcome.Dispatch)
                .Fail(_outcome.ReportFail)
                .Progress(_outcome.ReportProgress);
            }
        }
    }
}
