/*
 * Immutable carrier for a game configuration and a coin denomination, both fixed in the
 * constructor.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Games
{
    public class CurrentGamePayload
    {
        public readonly IGameConfiguration GameConfiguration;
        public readonly ICoinDenomination CoinDenomination;

        public CurrentGamePayload(IGameConfiguration config, ICoinDenomination coin)
        {
            GameConfiguration = config;
            CoinDenomination = coin;
        }
    }
}
