/*
 * Validates CRM lifecycle transitions: Pending may go to Ready or Closed, Ready to Open or Closed,
 * Open may repeat Open or go to Closed, and Closed is final.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Domain.Crm.Impl
{
    internal class CrmStateMachine
    {
        private readonly IDictionary<CrmState, Func<CrmState, bool>> _states = 
            new Dictionary<CrmState, Func<CrmState, bool>>();

        public CrmStateMachine()
        {
            _states[CrmState.Pending] = state => state == CrmState.Ready || state == CrmState.Closed;
            _states[CrmState.Ready] = state => state == CrmState.Open || state == CrmState.Closed;
            _states[CrmState.Open] = state => state == CrmState.Open || state == CrmState.Closed;
            _states[CrmState.Closed] = state => false;
        }

        /// <summary>
        /// Updates the caller's state through ref only on an allowed move; for example, Ready to
        /// Pending returns false and leaves the state at Ready.
        /// </summary>
        public bool Change(ref CrmState from, CrmState to)
        {
            if (_states[from](to))
            {
                from = to;
                return true;
            }

            return false;
        }
    }
}
