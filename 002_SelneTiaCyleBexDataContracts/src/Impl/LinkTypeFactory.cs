/*
 * Maps a JSON link-type value to the LinkType enum.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal static class LinkTypeFactory
    {
        /// <summary>
        /// A JSON null returns None before StringValue is read, and any string not listed,
        /// including different casing such as "lightninglink", also returns None, so None cannot
        /// tell a missing link from an unrecognised one. Names must match exactly.
        /// </summary>
        public static LinkType Create(IJSonObject obj)
        {
            if (obj.IsNull)
            {
                return LinkType.None;
            }
            // Each case is the enum member name spelled the same way, so a new LinkType member
            // needs its own case here to be recognised.
            switch (obj.StringValue)
            {
                case "LightningLink":
                    return LinkType.LightningLink;
                case "CashExpressGoldClass":
                    return LinkType.CashExpressGoldClass;
                case "LightningCash":
                    return LinkType.LightningCash;
                case "GoodFortune":
                    return LinkType.GoodFortune;
                case "MapProgression":
                    return LinkType.MapProgression;
                case "MightyCash":
                    return LinkType.MightyCash;
                case "FastCash":
                    return LinkType.FastCash;
                case "DragonLink":
                    return LinkType.DragonLink;
                case "LightningBlast":
                    return LinkType.LightningBlast;
                case "LightningStorm":
                    return LinkType.LightningStorm;
                case "FaFaFa":
                    return LinkType.FaFaFa;
                case "CashmanCraze":
                    return LinkType.CashmanCraze;
                case "LuckyFortune":
                    return LinkType.LuckyFortune;
                case "GoldBonanza":
                    return LinkType.GoldBonanza;
                case "CashmanFever":
                    return LinkType.CashmanFever;
                case "MightyCashDoubleUp":
                    return LinkType.MightyCashDoubleUp;
                case "JackpotWishes":
                    return LinkType.JackpotWishes;
                case "EmeraldEdition":
                    return LinkType.EmeraldEdition;
                case "LibertyLink":
                    return LinkType.LibertyLink;
                // Unrecognised names are not logged, unlike unknown tile types in TileFactory.
                default:
                    return LinkType.None;
            }
        }
    }
}
