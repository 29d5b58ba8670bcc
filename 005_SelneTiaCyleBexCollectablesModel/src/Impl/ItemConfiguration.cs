/*
 * Describes one collectable item by id, name, description and a public rarity number, mapped one
 * to one onto a flat JSON object. Read fetches each of the four keys in turn with no presence
 * check, and Write emits them in the same order under the same keys, so an object written by Write
 * reads back to equal values. SetConfiguration reads its "items" array into instances of this
 * class and casts back to it when writing.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Rest;


namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class ItemConfiguration : IItemConfiguration, IJSonSerializable
    {
        private const string IdKey = "id";

        private const string NameKey = "name";

        private const string DescriptionKey = "description";

        private const string PublicRarityKey = "public_rarity";
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Kept as the raw integer from "public_rarity"; no range is checked on read or write.
        /// </summary>
        public int PublicRarity { get; set; }

        public virtual void Read(IJSonObject input)
        {
            IJSonObject item = input[IdKey];
            Id = item.Int32Value;
            item = input[NameKey];
            Name = item.StringValue;
            item = input[DescriptionKey];
            Description = item.StringValue;
            item = input[PublicRarityKey];
            PublicRarity = item.Int32Value;
        }
        
        public virtual void Write(IJSonWriter output)
        {
            output.WriteMember(IdKey, Id);
            output.WriteMember(NameKey, Name);
            output.WriteMember(DescriptionKey, Description);
            output.WriteMember(PublicRarityKey, PublicRarity);
        }

        public override string ToString()
        {
            return ToJson();
        }

        public string ToJson()
        {
            var ss = new JSonWriter();
            using (var s = ss.WriteObject())
                s.Write(this);
            return ss.ToString();
        }
    }
}
