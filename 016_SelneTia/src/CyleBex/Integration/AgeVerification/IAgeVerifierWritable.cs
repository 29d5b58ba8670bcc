/*
 * Internal control over the verifier: take account status and age-validation config, reset state,
 * and dispose.
 */
namespace SelneTia.CyleBex.Integration.AgeVerification
{
    using System;
    using DataContracts;

    internal interface IAgeVerifierWritable : IAgeVerifier, IDisposable
    {
        void SetAccountStatus(IAccountStatus status);
        void Configure(IAgeValidation configuration);
        void Reset();
    }
}
