/*
 * Wraps a delegate as a queued action at a given priority. On execution it invokes the delegate
 * through the Call extension and completes right after it returns, so any work the delegate starts
 * asynchronously is not awaited.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common
{
    public class ExecuteMethodAction : AbstractAction
    {
        private readonly Action _method;
        private readonly int _priority;

        /// <summary>
        /// Uses the default priority.
        /// </summary>
        public ExecuteMethodAction(Action method) : this(method, ActionsPriorities.Default)
        {
        }

        public ExecuteMethodAction(Action method, int priority)
        {
            _method = method;
            _priority = priority;
        }

        public override int Priority => _priority;

        public override void InternalExecute()
        {
            _method.Call();
            Complete();
        }

        public override string ToString()
        {
            return $"[Execute Method method={_method.Method.Name} priority={_priority}]";
        }
    }
}
