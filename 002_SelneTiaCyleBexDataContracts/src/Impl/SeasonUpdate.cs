/*
 * Reads an error-aware season update, after base.Read, holding an optional season, user and
 * lightning reward set. Each is built with Json.ToObject and left null when its key is absent.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class SeasonUpdate : ErrorableData, ISeasonUpdate
    {
        private const string SeasonKey = "season";
        private const string UserKey = "user";
        private const string LightningRewardSetKey = "lightning_reward_set";

        public ISeason Season { get; private set; }

        public IPlayer User { get; private set; }

        public ILightningRewardSet LightningRewardSet { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);
            if (input.Contains(SeasonKey))
            {
                // Season goes through Season.Read, so its nested previous season and autocollected
                // rewards are parsed here too.
                Season = Json.ToObject<Season>(input[SeasonKey]);
            }
            if (input.Contains(UserKey))
            {
                User = Json.ToObject<Player>(input[UserKey]);
            }
            if (input.Contains(LightningRewardSetKey))
            {
                LightningRewardSet = Json.ToObject<LightningRewardSet>(input[LightningRewardSetKey]);
            }
        }
    }
}
