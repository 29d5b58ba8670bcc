/*
 * Target action whose outcome is tracked by a settable promise.
 */
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    public interface ILiveOpsPromiseTargetAction : ILiveOpsTargetAction
    {
        IPromise Outcome { get; set; }
    }
}
