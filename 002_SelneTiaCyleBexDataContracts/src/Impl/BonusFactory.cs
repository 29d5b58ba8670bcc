/*
 * Chooses the concrete bonus class from a node's "type" string and builds it with Json.ToObject.
 * It recognises the same eighteen strings as Bonus.GetType, so the two switches match string for
 * string.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal static class BonusFactory
    {
        private const string TypeKey = "type";

        /// <summary>
        /// Returns null both when "type" is missing and when its value matches no case. Nothing is
        /// logged here; the callers shown log and skip a null.
        /// </summary>
        public static IBonus CreateFrom(IJSonObject input)
        {
            if (input.Contains(TypeKey))
            {
                switch (input[TypeKey].StringValue)
                {
                    case "spin_wheel_bonus":
                        return Json.ToObject<SpinWheelBonus>(input);
                    case "friends_bonus":
                        return Json.ToObject<FriendsBonus>(input);
                    case "friends_referral_bonus":
                        return Json.ToObject<FriendsReferralBonus>(input);
                    case "cashback_bonus":
                        return Json.ToObject<CashbackBonus>(input);
                    // "daily_bonus" builds DailyReturnBonus; DailyRewardBonus comes from
                    // "daily_reward_bonus" further down.
                    case "daily_bonus":
                        return Json.ToObject<DailyReturnBonus>(input);
                    case "time_bonus":
                        return Json.ToObject<TimeBonus>(input);
                    case "facebook_connect_bonus":
                        return Json.ToObject<FacebookConnectBonus>(input);
                    case "level_up_bonus":
                        return Json.ToObject<LevelUpBonus>(input);
                    case "manual_other_bonus":
                        return Json.ToObject<ManualOtherBonus>(input);
                    case "manual_vip_weekly_bonus":
                        return Json.ToObject<ManualVipWeeklyBonus>(input);
                    case "manual_vip_discretionary_bonus":
                        return Json.ToObject<ManualVipDiscretionaryBonus>(input);
                    case "daily_reward_bonus":
                        return Json.ToObject<DailyRewardBonus>(input);
                    case "instant_reward_bonus":
                        return Json.ToObject<InstantRewardBonus>(input);
                    case "turbo_reward_bonus":
                        return Json.ToObject<TurboRewardBonus>(input);
                    case "lightning_bonus":
                        return Json.ToObject<LightningBonus>(input);
                    case "lightning_headstart_bonus":
                        return Json.ToObject<LightningHeadStartBonus>(input);
                    case "mini_bonus":
                        return Json.ToObject<MiniBonus>(input);
                    case "club_participation_bonus":
                        return Json.ToObject<ClubParticipationBonus>(input);
                }
            }
            return null;
        }
    }
}
