/*
 * Adjusts native device and build information. The build version reported by the base model has
 * its final numeric segment forced to zero, and the device OS string is parsed for an Android API
 * level that gates a support feature.
 */
namespace SelneTia.JalraTo.Mvp.Models
{
    using System;
    using System.Text.RegularExpressions;
    using SelneTia.JalraTo.Mvp.Models.Native;

    public class CashmanNativeModel : NativeModel
    {
        private readonly Regex _androidApiRegexp = new Regex(@"API-([0-9]*)");
        private bool _strip0neDigit;

        public CashmanNativeModel()
        {
            _strip0neDigit = true;
        }

        /// <summary>
        /// For a base version of 1.4.237 this yields 1.4.0. A version with no dot-and-digits tail
        /// is returned unchanged.
        /// </summary>
        public override string BuildVersion
        {
            get
            {
                return ReplaceLastDigitWithValue(base.BuildVersion);
            }
        }

        private string RegexStipOneDigit
        {
            get
            {
                return @"[0-9.]*\.[0-9]";
            }
        }

        private string RegexStipTwoDigit
        {
            get
            {
                return @"[0-9.]*\.[0-9][0-9]";
            }
        }

        private string StripMinorVersion(string version)
        {
            var val = OverrideMinorVersion(version);
            var pattern = _strip0neDigit ? RegexStipOneDigit : RegexStipTwoDigit;
            return new Regex(pattern).Match(val).Value;
        }

        private string OverrideMinorVersion(string version)
        {
            var splitted = version.Split('.');
            int patch = 0;
            int.TryParse(splitted[2], out patch);
            if (patch < 100)
            {
                splitted[2] = "0" + patch.ToString();
            }

            if (patch > 999)
            {
                _strip0neDigit = false;
            }

            return string.Join(".", splitted);
        }

        /// <summary>
        /// The pattern is anchored to the end of the string, so only the last dot and its digits
        /// are replaced.
        /// </summary>
        private string ReplaceLastDigitWithValue(string version, string lastDigitReplace = ".0")
        {
            var replaced = new Regex(@"\.\d+$").Replace(version, lastDigitReplace);
            return replaced;
        }

        /// <summary>
        /// Reads the digits after API- in DeviceOs, e.g. 28 from a string containing API-28. If
        /// there are no such digits, the capture is empty and Convert.ToInt16 throws
        /// FormatException.
        /// </summary>
        private short AndroidApiVersion
        {
            get
            {
                return Convert.ToInt16(_androidApiRegexp.Match(CoreTechContext.App.Device.DeviceOs).Groups[1].Value);
            }
        }

        /// <summary>
        /// Needed for non-compatible Android OS of Zendesk support.
        /// </summary>
        public bool IsSupportingZendesk
        {
            get { return AndroidApiVersion > 20; }  // == 21 <=> Android 5.0 
        }
    }
}
