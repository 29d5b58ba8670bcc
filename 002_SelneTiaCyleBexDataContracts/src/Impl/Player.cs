/*
 * Maps a player account JSON object onto IPlayer. Most fields are optional and copied only when
 * present, but balance is read without a presence check. Several fields get explicit defaults
 * first so that absence is visible: the loyalty values become -1, and cashback and the allocated
 * XP multiplier become null. Experience is always created, either from xp and level on this same
 * object or from a nested experience object. Nested lightning and reward multiplier data go to
 * their own readers.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    internal class Player : IPlayer, IJSonReadable {

        #region Implementation of IPlayer

        public string ApiToken { get; private set; }
        public string PlatformAccountId { get; private set; }
        public string GameAccountId { get; private set; }
        public long Balance { get; private set; }
        public long VaultBalance { get; private set; }
        public IPlayerExperience Experience { get; private set; }
        public ILightning Lightning { get; private set; }
        public string EmailAddress { get; private set; }
        public int LoyaltyLevelPosition { get; private set; }
        public long LoyaltyPoints { get; private set; }
        public string PreferredCurrency { get; private set; }
        public string Language { get; private set; }
        public bool Tutorial { get; private set; }
        public long? CashbackBalance { get; private set; }
        public float? AllocatedXpMultiplier { get; private set; }
        public IRewardMultiplierInfo RewardMultiplierInfo { get; private set; }

        public string LoginType { get; private set; }

        public double? RunningBetAverage { get; private set; }

        public int? UpdateVersion { get; private set; }

        #endregion

        public void Read(IJSonObject input) {
            if (input.Contains("platform_account_id"))
                PlatformAccountId = input["platform_account_id"].StringValue;
            
            Balance = input["balance"].Int64Value;
            if (input.Contains("api_token"))
                ApiToken = input["api_token"].StringValue;

            if (input.Contains("game_account_id"))
                GameAccountId = input["game_account_id"].StringValue;
    
            if (input.Contains("vault_balance"))
                VaultBalance = input["vault_balance"].Int64Value;
            if (input.Contains("preferred_currency"))
                PreferredCurrency = input["preferred_currency"].StringValue;
            if (input.Contains("language"))
                Language = input["language"].StringValue;
            if (input.Contains("email_address"))
                EmailAddress = input["email_address"].StringValue;
            // -1 marks a missing loyalty position, which keeps it distinct from a real position
            // zero. Loyalty points use the same pattern below.
            LoyaltyLevelPosition = -1;
            if (input.Contains("loyalty_level_position"))
                LoyaltyLevelPosition = input["loyalty_level_position"].Int32Value;
            LoyaltyPoints = -1;
            if (input.Contains("loyalty_points"))
                LoyaltyPoints = input["loyalty_points"].Int64Value;
            if (input.Contains("tutorial"))
                Tutorial = input["tutorial"].BooleanValue;
            // Reset to null before the check, so a second Read without cashback_balance clears any
            // earlier value.
            CashbackBalance = null;
            if (input.Contains("cashback_balance")) CashbackBalance = input["cashback_balance"].Int64Value;
            if (input.Contains("lightning"))
                Lightning = Json.ToObject<Lightning>(input["lightning"]);
            var exp = new PlayerExperience();
            // Top-level xp and level take precedence over a nested experience object, and both
            // must be present because PlayerExperience.Read reads them unconditionally. With
            // neither source, Experience is an empty object holding zero values.
            if (input.Contains("xp") && input.Contains("level")) exp.Read(input);
            else if (input.Contains("experience")) exp.Read(input["experience"]);
            Experience = exp;
            // Like CashbackBalance, this is cleared first so absence reads as null instead of a
            // stale multiplier.
            AllocatedXpMultiplier = null;
            if (input.Contains("allocated_xp_multiplier"))
                AllocatedXpMultiplier = input["allocated_xp_multiplier"].SingleValue;
            if (input.Contains("reward_multiplier_info"))
                RewardMultiplierInfo = Json.ToObject<RewardMultiplierInfo>(input["reward_multiplier_info"]);
            if (input.Contains("login_type"))
                LoginType = input["login_type"].StringValue;

            // RunningBetAverage and UpdateVersion have no reset. They are null on a new instance
            // but keep old values on a repeated Read.
            if (input.Contains("running_bet_average"))
                RunningBetAverage = input["running_bet_average"].DoubleValue;

            if (input.Contains("update_version"))
                UpdateVersion = input["update_version"].Int32Value;
        }
    }
}
