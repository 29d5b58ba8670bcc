/*
 * Turns rows of a Google Sheets list feed into dictionaries keyed by each cell's column LocalName,
 * and converts those string cells to typed values. The AtomEntryCollection extensions keep only
 * ListEntry rows and flatten each row's cells through CustomEntryCollectionParser. They then
 * either build one dictionary per row or pick single cells, calling ToArray so that errors happen
 * inside the calling method. ParseValue and TryAndParseValue read typed values from one row
 * dictionary. The tier helpers read a wager row whose headers contain "tier" and a number, and map
 * those ids to float weights.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Google.GData.Client;
using Google.GData.Spreadsheets;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.Collectables.Prototype.GoogleSheets
{
    public static class SpreadSheetUtilityExtensions
    {
        /// <summary>
        /// Every failure path returns default(T) instead of throwing, so a caller cannot tell a
        /// missing or bad cell from a real 0 or false. Only the missing-key warning depends on
        /// loggingEnabled; conversion failures always log.
        /// </summary>
        public static T ParseValue<T>(this IDictionary<string, string> dictionary, string key, bool loggingEnabled = false)
        {
            if (!dictionary.TryGetValue(key, out var value))
            {
                if (loggingEnabled)
                {
                    Log.Warn("SpreadSheetUtilityExtensions", "No key named: {0}", key);
                }

                return default(T);
            }

            try
            {
                if (typeof(T) == typeof(bool))
                {
                    value = value.ToLower();
                }

                // Enum names are matched to the text ignoring case, so "rare" finds a member named
                // Rare. Numeric text such as "2" matches no name, so it logs a warning and returns
                // default(T).
                if (typeof(T).IsEnum)
                {
                    var names = Enum.GetNames(typeof(T));
                    var valueLower = value.ToLower();

                    var matchingNameWithIgnoreCase = names.FirstOrDefault(name => name.ToLower() == valueLower);
                    if (string.IsNullOrEmpty(matchingNameWithIgnoreCase))
                    {
                        Log.Warn("Case Invariant Parse Fail", "Value {0} to EnumType: {1}", valueLower, typeof(T));
                        return default(T);
                    }

                    return (T) Enum.Parse(typeof(T), matchingNameWithIgnoreCase, true);
                }

                // If DateTime.Parse rejects the text, the error is logged and control falls
                // through to Convert.ChangeType. That call's failure lands in the outer catch,
                // which returns default(T).
                if (typeof(T) == typeof(DateTime))
                {
                    string tempDateTime = value;
                    try
                    {
                        object testingDate = DateTime.Parse(tempDateTime);
                        return (T) testingDate;
                    }
                    catch (FormatException)
                    {
                        Debug.LogErrorFormat("{0} is not in the correct format.", tempDateTime);
                    }
                }

                // Other types, including bool after lower-casing, go through Convert.ChangeType
                // with the current culture, so "1.5" can fail where the decimal separator is a
                // comma.
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception ex)
            {
                Log.Fatal("SpreadSheetUtilityExtensions", "{0} - {1}", $"Conversion failed: {typeof(T)}",
                    ex.GetType(), ex.Message);
                return default(T);
            }
        }

        /// <summary>
        /// This is the same lookup with a success flag but no enum or DateTime branch. An enum T
        /// always returns false here, because Convert.ChangeType does not turn strings into enums.
        /// </summary>
        public static bool TryAndParseValue<T>(this IDictionary<string, string> dictionary, string key, out T value,
            bool loggingEnabled = false)
        {
            if (!dictionary.TryGetValue(key, out var textValue))
            {
                if (loggingEnabled)
                {
                    Log.Warn("SpreadSheetUtilityExtensions", "No key named: {0}", key);
                }

                value = default(T);
                return false;
            }

            try
            {
                if (typeof(T) == typeof(bool))
                {
                    textValue = textValue.ToLower();
                }

                value = (T) Convert.ChangeType(textValue, typeof(T));
                return true;
            }
            catch (Exception ex)
            {
                Log.Fatal("SpreadSheetUtilityExtensions", "{0} - {1}", ex.GetType(), ex.Message);
                value = default(T);
                return false;
            }
        }

        /// <summary>
        /// Returns each row's cells by index from 0 to Count - 1, so the LINQ pipelines below can
        /// treat them as an ordinary sequence.
        /// </summary>
        private static IEnumerable<ListEntry.Custom> CustomEntryCollectionParser(
            ListEntry.CustomElementCollection collection)
        {
            return Enumerable.Range(0, collection.Count).Select(index => collection[index]);
        }

        /// <summary>
        /// Builds one dictionary per ListEntry row and skips other entry types. A row with two
        /// cells sharing a LocalName makes ToDictionary throw, and nothing here catches it.
        /// </summary>
        public static IEnumerable<IDictionary<string, string>> ToValuesCollection(this AtomEntryCollection entryCollection)
        {
            return entryCollection.OfType<ListEntry>().Select(row => CustomEntryCollectionParser(row.Elements)).Select(
                x => x.ToDictionary(y => y.LocalName, y => y.Value)).ToArray();
        }
        
        /// <summary>
        /// Uses the same pipeline as ToValuesCollection. Because of ToArray, creator runs on every
        /// row at once rather than later during enumeration.
        /// </summary>
        public static IEnumerable<T> ToEnumerableOfType<T>(this AtomEntryCollection entryCollection, Func<IDictionary<string, string>, T>  creator)
        {
            return entryCollection.OfType<ListEntry>()
                // Parses the cells out of each row
                .Select(row => CustomEntryCollectionParser(row.Elements))
                // Creates a dictionary of a single row where the key is the column localname and the value is the value
                .Select(x => x.ToDictionary(y => y.LocalName, y => y.Value))
                .Select(dic => creator(dic))
                .ToArray();
        }
        
        public static IEnumerable<T> ToEnumerableOfType<T>(this IEnumerable<IDictionary<string, string>> entryDefinitions, Func<IDictionary<string, string>, T> creator)
        {
            return entryDefinitions.Select(creator).ToArray();
        }

        public static IEnumerable<IDictionary<string, string>> ToKeyValuePairs(this AtomEntryCollection entryCollection)
        {
            return entryCollection.OfType<ListEntry>() 
                // Parses the cells out of each row
                .Select(row => CustomEntryCollectionParser(row.Elements))
                // Creates a dictionary of a single row where the key is the column localname and the value is the value
                .Select(x => x.ToDictionary(y => y.LocalName, y => y.Value)).ToArray();
        }
        
        /// <summary>
        /// If any row lacks the localName column, the indexer throws KeyNotFoundException. ToArray
        /// forces the whole query inside the try, so that error or a failed conversion is logged
        /// and the method returns null, not a partial sequence.
        /// </summary>
        public static IEnumerable<T> TryGetValues<T>(this AtomEntryCollection entryCollection, string localName)
        {
            try
            {
                return entryCollection.OfType<ListEntry>() 
                    // Parses the cells out of each row
                    .Select(row => CustomEntryCollectionParser(row.Elements))
                    // Creates a dictionary of a single row where the key is the column localname and the value is the value
                    .Select(x => x.ToDictionary(y => y.LocalName, y => y.Value))
                    // Selects the cell value for the row by local name
                    .Select(x => x[localName])
                    // Converts to the appropriate type
                    .Select(x => (T) Convert.ChangeType(x, typeof(T))).ToArray();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }            
        }
        
        /// <summary>
        /// Get the first occurence of a value with that cell
        /// </summary>
        public static T GetValueFirst<T>(this AtomEntryCollection entryCollection, string localName)
        {
            try
            {
                // The cells of all rows are flattened in feed order, so this takes the column's
                // value from the first row that has it. If no row has it, First throws and the
                // method returns default(T).
                var cellValue = entryCollection.OfType<ListEntry>()
                    .SelectMany(row => CustomEntryCollectionParser(row.Elements))
                    .First(x => x.LocalName == localName).Value;
                
                return ( T ) Convert.ChangeType(cellValue, typeof(T));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return default(T);
            }
        }

        /// <summary>
        /// Get the last occurence of a value with that cell
        /// </summary>
        public static T GetValueLast<T>(this AtomEntryCollection entryCollection, string localName)
        {
            try
            {
                // Scans to the end of the flattened cells and takes the value from the last row
                // that has the column.
                var cellValue = entryCollection.OfType<ListEntry>()
                    .SelectMany(row => CustomEntryCollectionParser(row.Elements))
                    .Last(x => x.LocalName == localName).Value;

                return (T) Convert.ChangeType(cellValue, typeof(T));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return default(T);
            }
        }

        /// <summary>
        /// Lower-cases the header, removes every "tier" and trims, so " Tier 12 " gives "12" and
        /// then 12. Any other leftover text makes int.Parse throw.
        /// </summary>
        private static int StripGoogleSpreadSheetColumnHeaderWorkAround(string paddedKey)
        {
            return int.Parse(paddedKey.ToLower().Replace("tier", string.Empty).Trim());
        }

        /// <summary>
        /// Keeps keys that contain "tier" in any case, so {"Tier1":"0.5","tier2":"0"} gives {1:0.5,
        /// 2:0}. Weights are parsed with the invariant culture, and two headers with the same
        /// number make ToDictionary throw.
        /// </summary>
        public static IDictionary<int, float> ExtractBoxTierIdsAndWeights(
            IDictionary<string, string> boxWagerConfiguration)
        {
            return boxWagerConfiguration.Where(kvp => kvp.Key.ToLower().Contains("tier")).ToDictionary(
                kvp => StripGoogleSpreadSheetColumnHeaderWorkAround(kvp.Key), kvp => float.Parse(kvp.Value, CultureInfo.InvariantCulture));
        }

        static bool IsTier(KeyValuePair<string, string> arg) 
            => arg.Key.ToLower().Contains("tier");

        public static int GetHighestTierIdForWager(IDictionary<string, string> boxWagerConfiguration)
        {
            var tiersAndWeights = boxWagerConfiguration
                .Where(kvp => kvp.Key.ToLower().Contains("tier")).ToDictionary(
                kvp => StripGoogleSpreadSheetColumnHeaderWorkAround(kvp.Key), kvp => float.Parse(kvp.Value, CultureInfo.InvariantCulture));

            // Drops weights that are zero or less and takes the last remaining entry in the
            // dictionary's enumeration order, not the largest id. For tier1 0.5, tier2 0.3, tier3
            // 0 the result is 2. If no weight is positive, Last throws and nothing catches it.
            return tiersAndWeights.Where(kvp => kvp.Value > 0f).Last().Key;
        }
    }
}
