/*
 * Error type whose title defaults to the generic key, plus four shared errors for failed mission
 * loading, invalid rewards, unsupported Zendesk and unavailable ads. Those shared instances are
 * built as plain Error, not CashmanError, so Clone on them uses Error's own implementation.
 */
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Models.Message
{
    public class CashmanError : Error
    {
        public static readonly Error MissionsFailedToLoad = new Error(
               description: "ERROR_MISSIONS_FAILED_TO_LOAD",
               title: "ERROR_GENERIC_TITLE");

        public static readonly Error InvalidReward = new Error(
               description: "ERROR_REWARD_INVALID",
               title: "ERROR_GENERIC_TITLE");

        public static readonly Error ZendeskNotSupported = new Error(
               description: "ERROR_ZENDESK_NOT_SUPPORTED",
               title: "ERROR_GENERIC_TITLE");

        public static readonly Error NoAdsAvaliable = new Error(
            description: "ERROR_ADS_NOT_AVAILABLE",
            title: "ERROR_GENERIC_TITLE");


        /// <summary>
        /// Defaults match the shared errors: generic title, dismissable, no group and priority 500
        /// unless given.
        /// </summary>
        public CashmanError(string description, string title = "ERROR_GENERIC_TITLE", bool isDismissable = true, string group = null, int priority = 500)
            : base(description, title, isDismissable, group, priority) { }

        /// <summary>
        /// Copies all five fields into a new CashmanError, keeping the subtype.
        /// </summary>
        public override Error Clone()
        {
            return new CashmanError(Description, Title, IsDismissable, Group, Priority);
        }
    }
}
