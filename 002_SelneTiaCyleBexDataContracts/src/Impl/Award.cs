/*
 * Turns a JSON award node into a typed award object. Create reads the "type" string through
 * AwardTypeResolver and picks an Award<T> whose parser lambda suits that type. It then calls Read,
 * which sets Type and, only when "award_data" is present, passes that sub-node to ParseAward. The
 * generic subclass stores the parser's result in AwardData. A type with no case in the switch
 * gives null, and no object is read.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    public abstract class Award : IAward {

        public AwardType Type { get; private set; }

        /// <summary>
        /// Hook that Read calls with the "award_data" sub-node; when that key is absent it is never
        /// called and AwardData keeps its default.
        /// </summary>
        protected abstract void ParseAward(IJSonObject input);

        private const string TypeKey = "type";
        private const string AwardDataKey = "award_data";

        public void Read(IJSonObject input)
        {
            // Resolved from the same key that Create switched on, so Type agrees with the Award<T>
            // chosen there.
            Type = AwardTypeResolver.ToType(input[TypeKey].StringValue);
            if (input.Contains(AwardDataKey))
            {
                ParseAward(input[AwardDataKey]);
            }
        }

        public static IAward Create(IJSonObject input)
        {
            Award awardToCreate;
            switch (AwardTypeResolver.ToType(input["type"].StringValue))
            {
                case AwardType.Coins:
                case AwardType.Lightning:
                case AwardType.ExtraLightningBonus:
                    // These three types share a long payload, taken from "amount" inside
                    // award_data rather than from the award node itself.
                    awardToCreate = new Award<long>(i => i["amount"].Int64Value);
                    break;
                case AwardType.Badge:
                    awardToCreate = new Award<IBadge>(i => Json.ToObject<Badge>(i));
                    break;
                case AwardType.AllocatedItem:
                    awardToCreate = new Award<IAllocatedItem>(i => Json.ToObject<AllocatedItem>(i));
                    break;
                case AwardType.Tokens:
                    awardToCreate = new Award<ITokens>(i => Json.ToObject<Tokens>(i));
                    break;
                case AwardType.Random:
                    // Random keeps no payload: the parser ignores its input, so AwardData is null
                    // even when award_data is sent.
                    awardToCreate = new Award<object>(i => null);
                    break;
                case AwardType.Subscription:
                case AwardType.DripPackage:
                    awardToCreate = new Award<IRecurringRewardPackage>(i => Json.ToObject<RecurringRewardPackage>(i));
                    break;
                case AwardType.CollectablesBox:
                    awardToCreate = new Award<ICollectablesBoxAward>(i => Json.ToObject<CollectablesBoxAward>(i));
                    break;
                default:
                    // Unknown types return null before Read runs, so callers must check the
                    // result.
                    return null;
            }
            awardToCreate.Read(input);
            return awardToCreate;
        }
    }

    /// <summary>
    /// Generic award whose payload type T is fixed by the parser passed to its constructor.
    /// </summary>
    internal class Award<T> : Award, IAward<T> {
        public T AwardData { get; protected set; }
        private readonly Func<IJSonObject, T> _parser;
        public Award(Func<IJSonObject, T> parser) {
            _parser = parser;
        }

        protected override void ParseAward(IJSonObject input)
        {
            AwardData = _parser(input);
        }
    }
}
