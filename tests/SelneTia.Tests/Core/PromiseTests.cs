/*
 * Pins down the promise library's rules. A promise settles once, so later Dispatch or ReportFail
 * calls are ignored. Callbacks attached after settling run at once with the stored result, and
 * progress reaches listeners only while pending. A throwing callback goes to the static
 * OnCallbackException event without stopping the others, and Abort fails only a pending promise.
 * The last test checks that PromiseChain runs steps in sequence and stops at the first failure.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core;
using SelneTia.CyleBex.Core.Promises;
using Xunit;

namespace SelneTia.Tests.Core
{
    public class PromiseTests
    {
        [Fact]
        public void DispatchCallsEachThenOnceWhetherAttachedBeforeOrAfter()
        {
            var calls = new List<string>();
            var promise = new Promise<int, string>();
            // Then, Fail and Finally each return the promise, so all three attach to the same one.
            promise.Then((n, s) => calls.Add("early " + n + s)).Fail(e => calls.Add("fail")).Finally(() => calls.Add("finally"));

            promise.Dispatch(1, "a");
            // Both calls come after the first Dispatch and change nothing: there is no second
            // "early" and no "fail" in the expected list.
            promise.Dispatch(2, "b");
            promise.ReportFail(new Exception());
            // Attached after resolving, this runs immediately with the first values, 1 and "a".
            promise.Then((n, s) => calls.Add("late " + n + s));

            Assert.Equal(new[] { "early 1a", "finally", "late 1a" }, calls);
            Assert.Equal(BasePromise.PromiseState.Resolved, promise.State);
        }

        [Fact]
        public void ReportFailCallsFailAndFinallyInAttachOrderButNotThen()
        {
            var calls = new List<string>();
            var error = new Exception("boom");
            IPromise promise = new Promise();
            // Finally is attached before Fail and so runs first: order of attachment decides, not
            // the kind of callback.
            promise.Then(() => calls.Add("then")).Finally(() => calls.Add("finally")).Fail(e => calls.Add("fail " + e.Message));

            promise.ReportFail(error);
            promise.Dispatch();
            // The late Fail receives the stored exception at once; the late Then never runs on a
            // rejected promise.
            promise.Fail(e => calls.Add("late " + e.Message)).Then(() => calls.Add("late then"));

            Assert.Equal(new[] { "finally", "fail boom", "late boom" }, calls);
            // Older callers spell the failed state differently; all name the same state.
            Assert.Equal(BasePromise.PromiseState.Rejected, promise.State);
            Assert.Equal(BasePromise.PromiseState.Failed, promise.State);
            Assert.Equal(BasePromise.PromiseState.FAILED, promise.State);
        }

        [Fact]
        public void ProgressReachesListenersOnlyWhilePending()
        {
            var seen = new List<float>();
            var promise = new Promise<string>();
            promise.Progress(seen.Add);

            promise.ReportProgress(0.25f);
            // Reporting progress 1 does not resolve the promise; only Dispatch does, after which
            // progress is dropped.
            promise.ReportProgress(1);
            promise.Dispatch("done");
            promise.ReportProgress(0.5f);

            Assert.Equal(new[] { 0.25f, 1f }, seen);
        }

        [Fact]
        public void ThrowingCallbackIsReportedAndTheOthersStillRun()
        {
            var thrown = new InvalidOperationException("from a listener");
            var reported = new List<Exception>();
            // The handler filters by reference because the static event can also carry exceptions
            // from other promises.
            Action<Exception> handler = e => { if (e == thrown) reported.Add(e); };
            var ran = false;
            // Subscribing inside try/finally removes the handler from the static event even if the
            // promise code throws.
            BasePromise.OnCallbackException += handler;
            try
            {
                var promise = new Promise<int>();
                promise.Then(n => { throw thrown; }).Then(n => ran = true);
                promise.Dispatch(3);
            }
            finally
            {
                BasePromise.OnCallbackException -= handler;
            }

            Assert.Equal(new Exception[] { thrown }, reported);
            Assert.True(ran);
        }

        [Fact]
        public void AbortFailsOnlyAPendingPromiseAndRemovedListenersStaySilent()
        {
            Exception failure = null;
            var pending = new Promise();
            pending.Fail(e => failure = e);
            Assert.True(pending.CanBeAborted);
            // Abort reports an OperationAbortedException through Fail and leaves the promise no
            // longer abortable.
            pending.Abort();
            Assert.IsType<OperationAbortedException>(failure);
            Assert.False(pending.CanBeAborted);

            var resolved = new Promise();
            resolved.Dispatch();
            // Aborting an already resolved promise leaves it resolved.
            resolved.Abort();
            Assert.True(resolved.Resolved);

            var silenced = new Promise<int>();
            var called = false;
            silenced.Then(n => called = true).Finally(() => called = true);
            // Removes both the Then and the Finally listener, so the later Dispatch calls nothing.
            silenced.RemoveAllListeners();
            silenced.Dispatch(1);
            Assert.False(called);
        }

        [Fact]
        public void PromiseChainRunsEachStepAfterThePreviousAndStopsOnFailure()
        {
            // SelneTia.Framework.Mvp.PromiseChain joins steps through IBasePromise Then/Fail/Progress.
            var steps = new List<Promise>();
            var log = new List<string>();
            // Each call creates a new pending promise and logs its index, so "start N" shows when
            // the chain begins step N.
            Func<IPromise> step = () =>
            {
                var p = new Promise();
                steps.Add(p);
                log.Add("start " + steps.Count);
                return p;
            };
            var chain = new SelneTia.Framework.Mvp.PromiseChain().Next(step).Next(step).Next(step)
                .Fail(e => log.Add("fail " + e.Message)).Progress(f => log.Add("progress " + f));

            chain.Then(() => log.Add("complete"));
            steps[0].ReportProgress(0.5f);
            steps[0].Dispatch();
            // Step 2 fails, so step 3 never starts, "complete" is never logged and the chain stops
            // executing.
            steps[1].ReportFail(new Exception("step 2"));

            Assert.Equal(new[] { "start 1", "progress 0.5", "start 2", "fail step 2" }, log);
            Assert.False(chain.IsExecuting);
        }
    }
}
