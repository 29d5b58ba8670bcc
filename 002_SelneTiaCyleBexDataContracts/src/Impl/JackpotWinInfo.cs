/*
 * Reads the details of one jackpot win from JSON: name, image, profile name, badge and avatar id,
 * plus value, platform account, template, game, tier position and display type. Most fields keep
 * their prior value when their key is missing. ShouldNotify is different: it defaults to true.
 * Multiplier is also different: it is reset to null before reading. So neither of these two
 * carries over from an earlier Read.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotWinInfo : IJackpotWinInfo
	{
		private const string NameKey = "name";
		private const string ImageKey = "image";
		private const string ValueKey = "value";
		private const string PlatformAccountIdKey = "platform_account_id";
		private const string TemplateIdKey = "template_id";
		private const string GameIdKey = "game_id";
		private const string TierPositionKey = "tier_position";
		private const string ShouldNotifyKey = "notify";
		private const string IsCurrentUserKey = "current";
		private const string MultiplierKey = "multiplier";
		private const string DisplayTypeKey = "display_type";
		private const string ProfileNameKey = "profile_name";
		private const string BadgeKey = "profile_badge";
		private const string ScalableMultiplierKey = "scalable_multiplier";
		private const string AvatarIdKey = "avatar_id";


        public string Name { get; private set; }
        public string Image { get; private set; }
        public long Value { get; private set; }
        public string PlatformAccountId { get; private set; }
        public int TemplateId { get; private set; }
        public int GameId { get; private set; }
        public int Position { get; private set; }
        public bool ShouldNotify { get; private set;}
        public bool IsCurrentUser { get; private set;}
        public long? Multiplier { get; private set; }
        /// <summary>
        /// DisplayType keeps the enum default when display_type is absent.
        /// </summary>
        public JackpotDisplayType DisplayType { get; private set;}
        public string ProfileName { get; private set; }
        public IBadge Badge { get; private set; }
        public float? ScalableMultiplier { get; private set; }
        public int? AvatarId { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(NameKey))
            {
                Name = input[NameKey].StringValue;
            }

            if (input.Contains(ImageKey))
            {
                Image = input[ImageKey].StringValue;
            }

            if (input.Contains(ValueKey))
            {
                // Rounded from a double, so 99.6 becomes 100; midpoint values round to the nearest
                // even number.
                Value = (long) Math.Round(input[ValueKey].DoubleValue);
            }

            if (input.Contains(PlatformAccountIdKey))
            {
                PlatformAccountId = input[PlatformAccountIdKey].StringValue;
            }

            if (input.Contains(TemplateIdKey))
            {
                TemplateId = input[TemplateIdKey].Int32Value;
            }

            if (input.Contains(GameIdKey))
            {
                GameId = input[GameIdKey].Int32Value;
            }

            if (input.Contains(TierPositionKey))
            {
                Position = input[TierPositionKey].Int32Value;
            }

            if(input.Contains(ShouldNotifyKey))
            {
                ShouldNotify = input[ShouldNotifyKey].BooleanValue;
            }
            else
            {
                // A missing key means notify, so only an explicit false in the data turns
                // notification off.
                ShouldNotify = true;
            }

            if(input.Contains(IsCurrentUserKey))
            {
                IsCurrentUser = input[IsCurrentUserKey].BooleanValue;
            }

            // Reset so that a missing key reports null instead of the value from a previous Read.
            Multiplier = null;

            if (input.Contains(MultiplierKey))
            {
                Multiplier = input[MultiplierKey].Int64Value;
            }

            if (input.Contains(DisplayTypeKey))
            {
                DisplayType = JackpotDisplayTypeFactory.Create(input[DisplayTypeKey].StringValue);
            }

            if (input.Contains(ProfileNameKey))
            {
                ProfileName = input[ProfileNameKey].StringValue;
            }

            if (input.Contains(BadgeKey))
            {
                // The badge is built by Json.ToObject from the nested object.
                Badge = Json.ToObject<Badge>(input[BadgeKey]);
            }

            // A value that is present but null is skipped. This leaves ScalableMultiplier
            // unchanged, which is null on a fresh object.
            if (input.Contains(ScalableMultiplierKey) && !input[ScalableMultiplierKey].IsNull)
            {
                ScalableMultiplier = input[ScalableMultiplierKey].SingleValue;
            }

            if (input.Contains(AvatarIdKey))
            {
                AvatarId = input[AvatarIdKey].Int32Value;
            }
        }
	}
}
