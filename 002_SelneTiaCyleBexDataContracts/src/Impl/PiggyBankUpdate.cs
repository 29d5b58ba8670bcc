/*
 * Reads an incremental piggy bank state change: balance, percentage balance, a notify flag and
 * display level. Each is set only when its key is present.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    public class PiggyBankUpdate : IPiggyBankUpdate, IJSonReadable {
        private const string CurrentBalanceKey = "current_balance";
        private const string CurrentPercentageBalanceKey = "current_perc_balance";
        private const string NotifyUserKey = "notify_user";
        private const string DisplayLevelKey = "display_level";

        public long CurrentBalance { get; private set; }
        public float CurrentPercentageBalance { get; private set; }
        public bool NotifyUser{ get; private set; }
        public string DisplayLevel { get; private set; }

        /// <summary>
        /// Missing keys leave defaults, so NotifyUser is false and CurrentBalance is zero unless
        /// sent. An absent balance cannot be told apart from a real zero.
        /// </summary>
        public void Read(IJSonObject input) {
            if (input.Contains(CurrentBalanceKey))
                CurrentBalance = input[CurrentBalanceKey].Int64Value;
            if (input.Contains(CurrentPercentageBalanceKey))
                CurrentPercentageBalance = input[CurrentPercentageBalanceKey].SingleValue;
            if (input.Contains(NotifyUserKey))
                NotifyUser = input[NotifyUserKey].BooleanValue;
            if (input.Contains(DisplayLevelKey))
                DisplayLevel = input[DisplayLevelKey].StringValue;
        }
    }
}
