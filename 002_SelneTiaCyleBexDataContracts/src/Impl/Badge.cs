/*
 * Fills a badge from a JSON object, copying id, name, description, image url and asset id when
 * each key is present.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class Badge : IJSonReadable, IBadge
    {
        private const string IdKey = "id";
        private const string NameKey = "name";
        private const string DescriptionKey = "description";
        private const string ImageURLKey = "url";
        private const string AssetIdKey = "asset_id";
        
        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string ImageURL { get; private set; }
        public string AssetId { get; private set; }
        
        /// <summary>
        /// Every key is optional; a missing id leaves Id at 0 and missing strings stay null. The
        /// image address comes from the "url" key, not a key named after ImageURL.
        /// </summary>
        public void Read(IJSonObject input)
        {
            if (input.Contains(IdKey))
            {
                Id = input[IdKey].Int32Value;
            }
            if (input.Contains(NameKey))
            {
                Name = input[NameKey].StringValue;
            }
            if (input.Contains(DescriptionKey))
            {
                Description = input[DescriptionKey].StringValue;
            }
            if (input.Contains(ImageURLKey))
            {
                ImageURL = input[ImageURLKey].StringValue;
            }
            if (input.Contains(AssetIdKey))
            {
                AssetId = input[AssetIdKey].StringValue;
            }
        }
    }
}
