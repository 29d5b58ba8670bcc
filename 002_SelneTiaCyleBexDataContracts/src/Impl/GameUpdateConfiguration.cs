/*
 * Reads the game update endpoint and interval. Both url and interval are required keys read
 * without presence checks, and the interval is stored as the raw integer.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class GameUpdateConfiguration : IGameUpdateConfiguration
    {
        private const string UrlKey = "url";
        private const string IntervalKey = "interval";

        public string Url { get; private set; }

        public int Interval { get; private set; }

        public void Read(IJSonObject input)
        {
            Url = input[UrlKey].StringValue;
            Interval = input[IntervalKey].Int32Value;
        }
    }
}
