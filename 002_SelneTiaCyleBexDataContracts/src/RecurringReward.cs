/*
 * Builds recurring reward objects from JSON, choosing a typed subclass from the "type" string.
 * Create resolves the type and picks a RecurringReward<T> with a matching value parser. It then
 * calls Read, which sets Type, AutoCollect and Recurring before invoking the abstract ParseItem
 * hook for the typed value.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Impl;
using SelneTia.CyleBex.Infrastructure.Rest;

namespace SelneTia.CyleBex.DataContracts
{
	abstract class RecurringReward : IRecurringReward
	{
		#region Properties

		public bool AutoCollect { get; private set; }
		public bool Recurring { get; private set; }
		public RewardType Type { get; private set; }

		#endregion

        #region Methods

        protected abstract void ParseItem(IJSonObject input);

        #endregion

		#region IJSonReadable implementation

        const string AutoCollectKey = "auto_collect";
        const string RecurringKey = "recurring";
        const string TypeKey = "type";

        public void Read( IJSonObject input )
        {
            Type = RewardTypeResolver.ToType(input[TypeKey].StringValue);
            // A missing auto_collect or recurring key gives false, and the && skips the lookup.
            AutoCollect = input.Contains(AutoCollectKey) && input[AutoCollectKey].BooleanValue;
            Recurring = input.Contains(RecurringKey) && input[RecurringKey].BooleanValue;
            // ParseItem runs last, after the shared fields are set, and receives the same input
            // object.
            ParseItem(input);
        }

		public static IRecurringReward Create( IJSonObject input ) {
            var type = RewardTypeResolver.ToType(input[TypeKey].StringValue);

            RecurringReward ret;
			// Four counter-like types share one reader of "amount" as a long; for example, "coins"
			// resolves to Coins and Value becomes that field's Int64Value.
			switch ( type ) {
            case RewardType.Coins:
            case RewardType.Lightning:
            case RewardType.ExtraLightningBonus:
            case RewardType.Energy:
                ret = new RecurringReward<long>((i) => i["amount"].Int64Value);
                break;
            case RewardType.Badge:
                ret = new RecurringReward<IBadge>((i) => i.ToObject<Badge>());
                break;
            case RewardType.AllocatedItem:
                ret = new RecurringReward<IAllocatedItem>((i) => i.ToObject<AllocatedItem>());
                break;
            case RewardType.Tokens:
                ret = new RecurringReward<ITokens>((i) => i.ToObject<Tokens>());
                break;
            case RewardType.Random:
                // Random keeps no payload: its parser ignores the input, so Value stays null.
                ret = new RecurringReward<object>((i) => null);
				break;
            // Types such as Vault, ContributionCoins or Unknown have no subclass and give null
            // without reading, so callers must null-check.
            default:
				return null;
			}

            ret.Read(input);
			return ret;

        }

		#endregion
	}
}
