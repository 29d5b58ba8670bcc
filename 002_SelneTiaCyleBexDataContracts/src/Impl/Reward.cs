/*
 * Reads rewards from JSON, choosing a subclass by the reward's type string. Reward.Create resolves
 * the type once, picks the matching class, then calls its virtual Read. That Read first takes id,
 * type and autocollect in the base and then the value in the subclass. Types without a special
 * class fall back to a plain Reward with no value, so Create always returns a non-null object.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class Reward : IReward
    {
        private const string IdKey = "id";
        private const string TypeKey = "type";
        private const string AutocollectKey = "autocollect";

        public int Id { get; private set; }
        public RewardType Type { get; private set; }
        public bool Autocollect { get; private set; }

        public virtual void Read(IJSonObject input)
        {
            // id and type are read without a Contains check, so both keys are expected on every
            // reward; autocollect defaults to false when missing.
            Id = input[IdKey].Int32Value;
            Type = RewardTypeResolver.ToType(input[TypeKey].StringValue);
            Autocollect = input.Contains(AutocollectKey) && input[AutocollectKey].BooleanValue;
        }

        public static IReward Create(IJSonObject input)
        {
            Reward replyobj;
            switch (RewardTypeResolver.ToType(input[TypeKey].StringValue))
            {
                case RewardType.Coins:
                case RewardType.Lightning:
                case RewardType.ExtraLightningBonus:
                case RewardType.Energy:
                    replyobj = new ValueReward();
                    break;
                case RewardType.Badge:
                    replyobj = new BadgeReward();
                    break;
                case RewardType.AllocatedItem:
                    replyobj = new AllocatedItemReward();
                    break;
                case RewardType.ContributionCoins:
                case RewardType.LeaguePoints:
                    replyobj = new NullableLongValueReward();
                    break;
                default:
                    replyobj = new Reward();
                    break;
            }
            replyobj.Read(input);
            return replyobj;
        }
    }

    /// <summary>
    /// Adds a typed Value that subclasses fill from the "value" key, or from another key as
    /// AllocatedItemReward does.
    /// </summary>
    internal class Reward<T> : Reward, IReward<T>
    {
        protected const string ValueKey = "value";

        public T Value { get; protected set; }
    }

    internal class ValueReward : Reward<long>
    {
        public override void Read(IJSonObject input)
        {
            base.Read(input);

            if (input.Contains(ValueKey))
            {
                Value = input[ValueKey].Int64Value;
            }
        }
    }

    internal class AllocatedItemReward : Reward<IAllocatedItem>
    {
        private const string ItemKey = "item_info";

        public override void Read(IJSonObject input)
        {
            base.Read(input);
            // item_info takes priority: when both keys are present, value is ignored, and when
            // neither is, Value stays null.
            if (input.Contains(ItemKey))
            {
                Value = Json.ToObject<AllocatedItem>(input[ItemKey]);
            }
            else if (input.Contains(ValueKey))
            {
                Value = Json.ToObject<AllocatedItem>(input[ValueKey]);
            }
        }
    }

    internal class BadgeReward : Reward<IBadge>
    {
        public override void Read(IJSonObject input)
        {
            base.Read(input);
            if (input.Contains(ValueKey))
            {
                Value = Json.ToObject<Badge>(input[ValueKey]);
            }
        }
    }

    internal class NullableLongValueReward : Reward<long?>
    {
        public override void Read(IJSonObject input)
        {
            base.Read(input);
            // Value is reset to null before the checks, so a missing key, an empty string or the
            // literal text "null" all leave it null. Only otherwise is the value read as a 64-bit
            // number; for example, a value of "null" gives null and a missing key also gives null.
            Value = null;
            if (!input.Contains(ValueKey) || string.IsNullOrEmpty(input[ValueKey].StringValue) || input[ValueKey].StringValue == "null")
            {
                return;
            }
            Value = input[ValueKey].Int64Value;
        }
    }
}
