/*
 * Formats a number of seconds as countdown text. It uses a day template when at least one whole
 * day remains and an hour template otherwise. Templates and optional text tags are held per
 * instance, and the public static strings supply the defaults that the constructors and
 * SetTimerFormatTemplate fall back to.
 */
using System;

namespace SelneTia.JalraTo.Core.Util.Timer
{
    public class TimerDisplayFormat : ITimerDisplayFormat
    {
        public static string TimeFormatTemplateInDays = "{0:D1}{3}D{4} {1:D2}:{2:D2}";
        public static string TimeFormatTemplateInHours = "{0:D2}:{1:D2}:{2:D2}";
        public static string TextOpenTag = "<size=39><font=\"futura-condensed-bold SDF Runtime\" material=\"futura-condensed-bold SDF Runtime SpecialOfferCountdown\">";
        public static string TextCloseTag = "</font></size>";

        private string _timeFormatTemplateInDays;
        private string _timeFormatTemplateInHours;
        private string _textOpenTag;
        private string _textCloseTag;
        
        /// <summary>
        /// The tag fields stay null here, and string.Format renders null arguments as empty, so the
        /// day template gives plain text like "1D 01:01".
        /// </summary>
        public TimerDisplayFormat()
        {
            _timeFormatTemplateInDays = TimeFormatTemplateInDays;
            _timeFormatTemplateInHours = TimeFormatTemplateInHours;
        }
        
        public TimerDisplayFormat(string timeFormatTemplateInDays, string timeFormatTemplateInHours, string textOpenTag = null, string textCloseTag = null)
        {
            SetTimerFormatTemplate(timeFormatTemplateInDays,timeFormatTemplateInHours);
            SetTextTags(textOpenTag,textCloseTag);
        }

        public void SetTimerFormatTemplate(string timeFormatTemplateInDays, string timeFormatTemplateInHours) 
        {
            _timeFormatTemplateInDays = !string.IsNullOrEmpty(timeFormatTemplateInDays) ? timeFormatTemplateInDays : TimeFormatTemplateInDays;
            _timeFormatTemplateInHours = !string.IsNullOrEmpty(timeFormatTemplateInHours) ? timeFormatTemplateInHours : TimeFormatTemplateInHours;
        }

        /// <summary>
        /// A null tag leaves the current tag in place, whereas SetTimerFormatTemplate replaces a
        /// null or empty template with the static default.
        /// </summary>
        public void SetTextTags(string textOpenTag, string textCloseTag)
        {
            if (textOpenTag != null) _textOpenTag = textOpenTag;
            if (textCloseTag != null) _textCloseTag = textCloseTag;
        }


        /// <summary>
        /// 90061 seconds (1 day, 1 hour, 1 minute, 1 second) uses the day template, which wraps "D"
        /// in the tags and drops the seconds. 3725 seconds gives "01:02:05".
        /// </summary>
        public string FormatTimeAsCountdown(int seconds)
        {
            var time = TimeSpan.FromSeconds(seconds);
            if (time.Days > 0)
            {
                return string.Format(_timeFormatTemplateInDays, time.Days, time.Hours, time.Minutes, _textOpenTag, _textCloseTag);
            }
            return string.Format(_timeFormatTemplateInHours, time.Hours, time.Minutes, time.Seconds);
        }
    }
}
