/*
 * Defines collectables errors on the framework Error type, with two shared instances built from
 * text keys. The constructor defaults the title and dismissable flag, leaves the group null and
 * always passes 1000.
 */
namespace SelneTia.JalraTo.Mvp.Models.Collectables
{
    using SelneTia.Framework.Mvp.Models.Errors;

    public class CollectablesErrorModel : Error
    {
        public static readonly CollectablesErrorModel SeasonEndError =
            new CollectablesErrorModel("ERROR_COLLECTABLES_SEASON_ENDED");

        public static readonly CollectablesErrorModel GenericCollectablesError =
            new CollectablesErrorModel("COLLECTABLES_GENERIC_SERVER_ERROR");

        public CollectablesErrorModel(string description, string title = "ERROR_GENERIC_TITLE", bool isDismissable = true, string group = null) : base(description, title, isDismissable, group, 1000)
        {
        }
    }
}
