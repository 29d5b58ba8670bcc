/*
 * Reads the game load time, response time and high-response limit as required integers, stored
 * without any unit conversion.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class TimeoutConfiguration : ITimeoutConfiguration
    {
        public int MaxGameLoadTime { get; private set; }

        public int MaxResponseTime { get; private set; }

        public int HighResponsesLimit { get; private set; }

        public void Read(IJSonObject input)
        {
            MaxGameLoadTime = input["max_game_load_time"].Int32Value;
            MaxResponseTime = input["max_response_time"].Int32Value;
            HighResponsesLimit = input["high_responses_limit"].Int32Value;
        }
    }
}
