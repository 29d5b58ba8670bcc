using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace SelneTia.Framework.Utilities.Lambda
{
    /// <summary>
    /// Only the returned Invoke delegate holds DoInvoke, and the wrapper keeps it weakly. Once
    /// callers drop it, IsAlive turns false and the collection purges it.
    /// </summary>
    public class LambdaWrapper<T> : ILambdaWrapper
    {
        private Action<T> _callback;
        private WeakReference _invoke;

        public LambdaWrapper(Action<T> callback)
        {
            _callback = callback;
            _invoke = new WeakReference(new Action<T>(DoInvoke));
        }

        public event Action<ILambdaWrapper> Invoked;

        public Action<T> Invoke { get { return _invoke.Target as Action<T>; } }

        /// <summary>
        /// This is true when the method is compiler-generated on its target's type. A static
        /// callback has a null Target and also counts as true.
        /// </summary>
        private bool IsActionAnonymousFunction(Action<T> action)
        {
            if (action.Target == null) return true;
            Type actionType = action.Target.GetType();

            return actionType.GetMethods()
                .Where(method => method.GetCustomAttributes(typeof(CompilerGeneratedAttribute), false).Any())
                .Contains(action.Method);
        }

        private void DoInvoke(T arg)
        {
            /*
             * if we are dealing with an anonymous function, we always want to call if the function target is expired,
             * as defined in http://msdn.microsoft.com/en-us/library/x4yzycbs.aspx Section 6.3.6, item 3.
             *
             * if the function is not an anonymous function, then we do not want to call it if its target is dispoed. 
             */
            if (_callback != null && 
                (IsActionAnonymousFunction(_callback) || _callback.Target != null))
            {
                _callback(arg);
            }
            else
            {
                UnityEngine.Debug.Log("We caught one<T>!!!");
            }

            // Invoked fires after every call, even a skipped one, so the collection drops the
            // wrapper after its first use.
            if (Invoked != null)
            {
                Invoked(this);
            }
        }

        public bool IsAlive()
        {
            return _invoke.Target as Action<T> != null;
        }
        

        /// <summary>
        /// After Dispose, any call still made only logs and raises no event.
        /// </summary>
        public void Dispose()
        {
            _callback = null;
            Invoked = null;
        }
    }


    /// <summary>
    /// This is the parameterless twin of LambdaWrapper&lt;T&gt; and follows the same rules.
    /// </summary>
    public class LambdaWrapper : ILambdaWrapper
    {
        private Action _callback;
        private WeakReference _invoke;

        public LambdaWrapper(Action callback)
        {
            _callback = callback;
            _invoke = new WeakReference(new Action(DoInvoke));
        }

        public event Action<ILambdaWrapper> Invoked;

        public Action Invoke { get { return _invoke.Target as Action; } }

        private bool IsActionAnonymousFunction(Action action)
        {
            if (action.Target == null) return true;
            Type actionType = action.Target.GetType();

            return actionType.GetMethods()
                .Where(method => method.GetCustomAttributes(typeof(CompilerGeneratedAttribute), false).Any())
                .Contains(action.Method);
        }

        private void DoInvoke()
        {
            /*
             * if we are dealing with an anonymous function, we always want to call if the function target is expired,
             * as defined in http://msdn.microsoft.com/en-us/library/x4yzycbs.aspx Section 6.3.6, item 3.
             *
             * if the function is not an anonymous function, then we do not want to call it if its target is dispoed. 
             */
            if (_callback != null && 
                (IsActionAnonymousFunction(_callback) || _callback.Target != null))
            {
                _callback();
            }
            else
            {
                UnityEngine.Debug.Log("We caught one!!!");
            }

            if (Invoked != null)
            {
                Invoked(this);
            }
        }

        public bool IsAlive()
        {
            return _invoke.Target as Action != null;
        }

        public void Dispose()
        {
            _callback = null;
            Invoked = null;
        }
    }
}
