/*
 * An exception that carries an account status object for whoever catches it to read. It passes no
 * message to the base Exception.
 */
namespace SelneTia.Framework.Mvp.Models.Application
{
    using System;
    using SelneTia.CyleBex.DataContracts;

    public class AccountStatusException: Exception
    {
        public AccountStatusException(IAccountStatus status)
        {
            AccountStatus = status;
        }

        public IAccountStatus AccountStatus { get; private set; }
    }
}
