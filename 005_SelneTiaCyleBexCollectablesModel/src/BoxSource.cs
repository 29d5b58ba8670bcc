using System;
using System.Collections;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Collectables.Model {
    /// <summary>
    /// The C# names are upper case while the wire strings are mixed case; the converter below is
    /// the only mapping between them.
    /// </summary>
    public enum BoxSource {
        UNKNOWN,
        SPIN,
        LEVELUP,
        CRM
    }
    
    /// <summary>
    /// Converter to handle static string conversion for BoxSource enumerable type/>.
    /// </summary>
    public static class BoxSourceConverter {
        /// <summary>
        /// Creates an instance of an enumerable from its underlying string value.
        /// </summary>
        /// <param name="val">Underlying string value of an enumerable</param>
        /// <returns>Instance of the enumerable of type BoxSource></returns>
        public static BoxSource FromString(string val) {
            // Matching is exact and case sensitive. A null or unknown string throws rather than
            // falling back to UNKNOWN.
            switch (val) {
                case "Unknown":  return BoxSource.UNKNOWN;
                case "Spin":  return BoxSource.SPIN;
                case "LevelUp":  return BoxSource.LEVELUP;
                case "Crm":  return BoxSource.CRM;
                default: throw new Exception("Unsupported string " + val);
            }
        }
        
        /// <summary>
        /// Gets the string for the given enumerable value.
        /// </summary>
        /// <param name="val">Enum value</param>
        /// <returns>String representation</returns>
        public static string ToString(BoxSource val) {
            switch (val) {
                case BoxSource.UNKNOWN: return "Unknown";
                case BoxSource.SPIN: return "Spin";
                case BoxSource.LEVELUP: return "LevelUp";
                case BoxSource.CRM: return "Crm";
                // Reached only by casting an integer outside the declared members to BoxSource.
                default: throw new Exception("Unsupported enum value " + val);
            }        
        }
    
        /// <summary>
        /// Converts a set of BoxSource values to a set of string values.
        /// </summary>
        /// <param name="val">Enum value</param>
        /// <returns>Set of string values</returns>
        public static IEnumerable<string> ToString(IEnumerable<BoxSource> val) {
            var converted = new List<string>();
            // A null sequence gives an empty list rather than an error.
            if (val == null) return converted;
            foreach (var str in val) {
                converted.Add(ToString(str));
            }
            return converted;
        }
    }
}
