/*
 * A closed set of feedback form sources, each carrying a fixed string id; the private constructor
 * means the three static fields are the only instances, so two sources are equal only when they
 * are the same field.
 */
namespace SelneTia.Framework.Mvp.Models.Analytics
{
    public sealed class FeedbackFormSource
    {
        public static readonly FeedbackFormSource HelpPopup = new FeedbackFormSource("help_popup");
        public static readonly FeedbackFormSource LobbyFeedbackButton = new FeedbackFormSource("lobby_feedback_button");
        public static readonly FeedbackFormSource SettingsPanel = new FeedbackFormSource("settings_panel");

        public readonly string Id;

        private FeedbackFormSource(string id)
        {
            Id = id;
        }
    }
}
