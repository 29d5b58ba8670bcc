// Stands in for the Zendesk Unity plugin (ZendeskSDK): the help centre screens, shown on a device with no help desk.
namespace ZendeskSDK
{
    /// <summary>
    /// No help centre screen exists: a request to show it is printed and its options kept.
    /// </summary>
    public static class ZDKHelpCenter
    {
        private static object _lastOptions;

        public enum ContactUsButtonVisibility
        {
            ArticleListAndArticle
        }

        public class ContactConfiguration
        {
            public string[] Tags { get; set; }
            public string AdditionalInfo { get; set; }
            public string RequestSubject { get; set; }
        }

        public class HelpCenterOptions
        {
            public ContactUsButtonVisibility ContactUsButtonVisibility { get; set; }
            public string[] IncludeLabelNames { get; set; }
            public ContactConfiguration ContactConfiguration { get; set; }
        }

        public class ShowOptions
        {
            private ShowOptions()
            {
            }

            public int ArticleId { get; private set; }
            public string[] LabelNames { get; private set; }
            public bool ShowContactUsButton { get; set; }

            public static ShowOptions ListCategories()
            {
                return new ShowOptions();
            }

            public static ShowOptions ListArticles(int articleId)
            {
                return new ShowOptions() { ArticleId = articleId };
            }

            public static ShowOptions ListArticlesByLabels(string[] labelNames)
            {
                return new ShowOptions() { LabelNames = labelNames };
            }
        }

        public static void ShowHelpCenter(ShowOptions options)
        {
            Show(options);
        }

        public static void ShowHelpCenter(HelpCenterOptions options)
        {
            Show(options);
        }

        // Printed, as the Player prints the native dialogs.
        private static void Show(object options)
        {
            _lastOptions = options;
            UnityEngine.Debug.Log("Zendesk help centre shown (" + options.GetType().Name + ")");
        }
    }

    /// <summary>
    /// No request screens exist; the calls do nothing.
    /// </summary>
    public static class ZDKRequests
    {
        public static void ShowRequestCreation()
        {
        }

        public static void ShowRequestList()
        {
        }
    }

    public class ZDKRMAConfigObject
    {
        public string[] AdditionalTags { get; set; }
        public string AdditionalRequestInfo { get; set; }
        /// <summary>
        /// ZDKRMAAction values; that enum is declared beside the program (ZendeskDeclarations.cs), out
        /// of this library's sight, so the array is kept untyped.
        /// </summary>
        public System.Array DialogActions { get; set; }
        public string SuccessImageName { get; set; }
        public string ErrorImageName { get; set; }
    }

    /// <summary>
    /// The rate-my-app prompt: no prompt is shown; the last set-up is kept.
    /// </summary>
    public static class ZDKRMA
    {
        private static ZDKRMAConfigObject _lastConfig;

        public static void ShowAlways()
        {
        }

        public static void Show(ZDKRMAConfigObject config)
        {
            _lastConfig = config;
        }
    }
}
