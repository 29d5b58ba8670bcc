/*
 * A jackpot tier that adds a multi-tier level (mini, mega or grand) on top of what JackpotTier
 * reads, with a small factory mapping the level text.
 */
namespace SelneTia.CyleBex.DataContracts.Impl
{
    using CodeTitans.JSon;

    internal class JackpotMtjTier : JackpotTier, IJackpotMtjTier
    {
        private const string MultiTieredTypeKey = "multitiered_type";

        public MultiTierType MultiTierType { get; private set; }

        /// <summary>
        /// The template type goes straight to the JackpotTier constructor; this class adds no state
        /// of its own there.
        /// </summary>
        public JackpotMtjTier(JackpotTemplateType type) : base(type)
        {
        }

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            // Unknown covers both a missing multitiered_type key and unrecognised text.
            MultiTierType = input.Contains(MultiTieredTypeKey) ?
                                MultiTierTypeFactory.Create(input[MultiTieredTypeKey].StringValue) :
                                MultiTierType.Unknown;
        }
    }

    internal static class MultiTierTypeFactory
    {
        public static MultiTierType Create(string typeString)
        {
            switch (typeString)
            {
                case "mini":
                    return MultiTierType.Mini;
                case "mega":
                    return MultiTierType.Mega;
                case "grand":
                    return MultiTierType.Grand;
                default:
                    return MultiTierType.Unknown;
            }
        }
    }
}
