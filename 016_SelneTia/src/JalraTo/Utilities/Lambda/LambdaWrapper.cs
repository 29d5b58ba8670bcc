using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SelneTia.JalraTo.Utilities.Lambda
{
    /// <summary>
    /// Only DoInvoke is held weakly. Once nothing else keeps the delegate from Invoke, it can be
    /// collected and IsAlive turns false.
    /// </summary>
    public class LambdaWrapper<T> : ILambdaWrapper
    {
        public event Action<ILambdaWrapper> Invoked;
        public Action<T> Invoke
        {
            get { return _invoke.Target as Action<T>; }
        }
        private Action<T> _callback;

        private WeakReference _invoke;

        public LambdaWrapper(Action<T> callback)
        {
            _callback = callback;
            // This delegate has no strong reference inside the wrapper. Callers must keep what
            // Invoke returns, or the garbage collector may reclaim it.
            _invoke = new WeakReference(new Action<T>(DoInvoke));
        }

        private bool IsActionAnonymousFunction(Action<T> action)
        {
            if (action.Target == null) return true;
            //in an anonymous function, its invocation will be compiler generated
            return action.Target.GetType().GetMethods().Where(method =>
            //it could be property getter/setter, but in this case we're looking if the method is defined as a compiler generated
                    method.GetCustomAttributes(typeof(CompilerGeneratedAttribute), false).Any())
                .Contains(action.Method);
        }
        private void DoInvoke(T arg)
        {
            //check if the callback's memberOwner is nulled out
            //casting to delegate to stop the override of == operator
            if (_callback != null && (IsActionAnonymousFunction(_callback) || ((Delegate)_callback).Target != null))
                _callback(arg);

            // Invoked is raised even when the callback was skipped.
            if (Invoked != null)
                Invoked(this);
        }

        public bool IsAlive()
        {
            return !(Invoke == null);
        }

        /// <summary>
        /// After Dispose, invoking does nothing, because both the callback and the event
        /// subscribers are cleared.
        /// </summary>
        public void Dispose()
        {
            _callback = null;
            Invoked = null;
        }
    }
}
