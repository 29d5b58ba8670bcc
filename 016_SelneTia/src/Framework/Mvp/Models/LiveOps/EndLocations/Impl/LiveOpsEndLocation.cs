/*
 * Base for LiveOps end locations: keeps a private state that subclasses cannot touch, lets Execute
 * run once per instance and leaves copying to each subclass.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.LiveOps.EndLocations.Impl
{
    public abstract class LiveOpsEndLocation : ILiveOpsEndLocation
    {
        private LiveOpsEndLocationState _state;

        public abstract ILiveOpsEndLocation Clone();

        public bool IsReady { get { return _state == LiveOpsEndLocationState.Ready; } }

        public bool HasExecuted { get { return _state == LiveOpsEndLocationState.Executed; } }
        public void Execute()
        {
            // Second and later calls throw; this method is the only place the state changes.
            if (HasExecuted) { throw new Exception("EndLocation was already Executed, Execute can only be called once!"); }
            _state = LiveOpsEndLocationState.Executed;
        }
    }
}
