/*
 * Returns the jackpot_data_timestamp of a JSON object, converted from an epoch value to a
 * DateTime, or null when the key is absent.
 */
using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Jackpots.Impl
{
    internal class JackpotDataTimestampParser
    {
        private const string JackpotDataTimestampKey = "jackpot_data_timestamp";

        public static DateTime? GetTimestamp(IJSonObject input)
        {
            if (input.Contains(JackpotDataTimestampKey))
                return Json.ToDateTimeFromEpoch(input[JackpotDataTimestampKey]);
            return null;
        }
    }
}
