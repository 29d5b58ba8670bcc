namespace SelneTia.JalraTo.Core.Util.Timer
{
    /// <summary>
    /// Turns a number of seconds left into countdown text.
    /// </summary>
    public interface ITimerDisplayFormat
    {
        void SetTimerFormatTemplate(string timeFormatTemplateInDays, string timeFormatTemplateInHours);
        void SetTextTags(string textOpenTag, string textCloseTag);
        string FormatTimeAsCountdown(int seconds);
    }
}
