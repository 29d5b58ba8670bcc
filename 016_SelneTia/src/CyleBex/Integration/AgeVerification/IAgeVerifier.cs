/*
 * Age-gate state: whether validation is needed or done, the age limit, and checks by birth date or
 * by age. It also tracks retries left out of a maximum, and a block with its reason and expiration
 * span that raises BlockedExpired.
 */
namespace SelneTia.CyleBex.Integration.AgeVerification
{
    using System;
    using SelneTia.CyleBex.DataContracts;

    public interface IAgeVerifier {
        bool ShouldValidateAge { get; }
        bool ValidateAge(DateTime dob);
        bool ValidateAge(int age);
        int RetriesRemaining { get; }
        TimeSpan BlockedExpiration { get; }
        bool IsUserBlocked { get; }
        bool IsAgeValidated { get; }
        event Action BlockedExpired;
        string DisplayText { get; }
        BlockReason Reason { get; }
        int AgeLimit { get; }
        int MaxRetries { get; }
    }
}
