/*
 * Action that finishes itself after a number of frames. Executing builds a wait routine that calls
 * Complete once the frames pass and hands it to the shared coroutine scheduler, so the action's
 * queue stays blocked until then.
 */
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework.Utilities;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Utility
{
    public class WaitForFramesAction : AbstractAction
    {
        #region Fields

        private readonly int _framesToWait;
        private readonly int _priority;
        private readonly CoroutineScheduler.CoroutineGroupType _coroutineGroup;
        private readonly CoroutineScheduler.WaitFor _waitFor;

        #endregion Fields

        /// <summary>
        /// Priority defaults to 0, the coroutine group to the application group, and the timing
        /// mode to the next frame; the timing mode goes to the scheduler unchanged.
        /// </summary>
        public WaitForFramesAction(int framesToWait, int priority = 0, CoroutineScheduler.CoroutineGroupType coroutineGroup = CoroutineScheduler.CoroutineGroupType.AppGroup, CoroutineScheduler.WaitFor waitFor = CoroutineScheduler.WaitFor.NextFrame)
        {
            _framesToWait = framesToWait;
            _priority = priority;
            _coroutineGroup = coroutineGroup;
            _waitFor = waitFor;
        }

        public override int Priority
        {
            get
            {
                return _priority;
            }
        }

        public override void InternalExecute()
        {
            // Complete is passed as the callback, so the action reports done from the coroutine
            // and not from this method.
            var waitRoutine = CoroutineScheduler.ExecuteAfterFrames(_framesToWait, Complete, _waitFor);
            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(waitRoutine, _coroutineGroup);
        }
    }
}
