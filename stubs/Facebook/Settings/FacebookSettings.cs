// Stands in for the Facebook Unity SDK (Facebook.Unity.Settings): the app settings that choose which app id is used.
namespace Facebook.Unity.Settings
{
    public class FacebookSettings
    {
        public static int SelectedAppIndex { get; set; }
    }
}
