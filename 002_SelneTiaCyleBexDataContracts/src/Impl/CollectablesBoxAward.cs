/*
 * Reads a collectables-box award (album, tier and description) from JSON; each key is optional, so
 * a missing album_id or tier_id leaves that property at 0 and a missing description leaves it
 * null.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class CollectablesBoxAward : ICollectablesBoxAward, IJSonReadable
    {
        private const string AlbumIdKey = "album_id";
        private const string TierIdKey = "tier_id";
        private const string DescriptionKey = "description";

        public int AlbumId { get; private set; }
        public int TierId { get; private set; }
        public string Description { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(AlbumIdKey))
            {
                AlbumId = input[AlbumIdKey].Int32Value;
            }

            if (input.Contains(TierIdKey))
            {
                TierId = input[TierIdKey].Int32Value;
            }

            if (input.Contains(DescriptionKey))
            {
                Description = input[DescriptionKey].StringValue;
            }
        }
    }
}
