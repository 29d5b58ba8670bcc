/*
 * Reports the Unity application version with its last dot-and-digits part replaced by ".42", so
 * "1.4.7" becomes "1.4.42".
 */
using System;
using System.Text.RegularExpressions;

namespace SelneTia.JalraTo.Core.Components.Version
{
    public class ApplicationVersion : IApplicationVersion
    {
        public ApplicationVersion()
        {
        }

        public string Version
        {
            get { return ReplaceLastDigitWithValue(UnityEngine.Application.version); }
        }

        /// <summary>
        /// A version with no trailing dot and digits, such as "2", has no match and comes back
        /// unchanged.
        /// </summary>
        private string ReplaceLastDigitWithValue(string version, string lastDigitReplace = ".42")
        {
            var r = new Regex(@"\.\d+$");
            return r.Replace(version, lastDigitReplace);
        }
    }
}
