/*
 * Guards CRM state moves with a table that maps each current state to a predicate over the
 * requested next state. Change applies a move through its ref parameter only when the predicate
 * allows it: Pending may go to Ready or Closed, Ready to Open or Closed, and Open may stay Open or
 * close, while Closed accepts nothing.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Domains.Crm.Impl
{
    internal class CrmStateMachine
    {
        private readonly IDictionary<CrmState, Func<CrmState, bool>> _states = new Dictionary<CrmState, Func<CrmState, bool>>(); 

        public CrmStateMachine()
        {
            _states[CrmState.Pending] = (state) => state == CrmState.Ready 
                                        || state == CrmState.Closed; 
            _states[CrmState.Ready] = (state) => state == CrmState.Open
                                        || state == CrmState.Closed;
            _states[CrmState.Open] = (state) => state == CrmState.Open
                                        || state == CrmState.Closed;
            _states[CrmState.Closed] = (state) => false; 
        }
        
        /// <summary>
        /// A rejected move returns false and leaves from untouched; for example, Closed to Ready
        /// fails.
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
