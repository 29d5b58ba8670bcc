/*
 * Raised when a CRM offer fails validation. It carries the offending offer together with the
 * message.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Crm.Exceptions
{
    public class CrmValidationException : Exception
    {
        public readonly ICrm Crm;
        public CrmValidationException(ICrm crm, string message) : base(message)
        {
            Crm = crm;
        }
    }
}
