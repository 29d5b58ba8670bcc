/*
 * Maps a JSON account-status object onto read-only properties. Read sets the block flag and
 * display text directly, translates the reason string into a BlockReason, and converts the unblock
 * time from an epoch value.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    internal class AccountStatus : IAccountStatus, IJSonReadable {
        private const string BlockedKey = "blocked";
        private const string DisplayTextKey = "display_text";
        private const string ReasonKey = "reason";
        private const string UnblockByKey = "unblock_by";

        #region Implementation of IAccountStatus

        public bool Blocked { get; private set; }
        public string DisplayText { get; private set; }
        public BlockReason Reason { get; private set; }
        public DateTime UnblockBy { get; private set; }

        #endregion
        public void Read(IJSonObject input)
        {
            // blocked and display_text are read with no presence check. reason and unblock_by are
            // optional.
            Blocked = input[BlockedKey].BooleanValue;
            DisplayText = input[DisplayTextKey].StringValue;
            if (input.Contains(ReasonKey)) {
                // Only the two listed reason strings are recognised. Any other value, like a
                // missing key, leaves Reason as it was, which is the enum default on a new
                // instance.
                switch (input[ReasonKey].StringValue) {
                    case "user_request":
                    Reason = BlockReason.UserRequest;
                        break;
                    case "age_verification_failed":
                    Reason = BlockReason.AgeVerificationFailed;
                        break;
                }
            }
            if (input.Contains(UnblockByKey)) {
                UnblockBy = Impl.Json.ToDateTimeFromEpoch(input[UnblockByKey]);
            }
        }
    }
}
