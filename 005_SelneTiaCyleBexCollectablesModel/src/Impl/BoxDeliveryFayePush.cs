using System;
using SelneTia.CyleBex.Infrastructure.Rest;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.Collectables.Model.Impl {
    /// <summary>
    /// Push message telling the client a box was delivered for an album tier, with where the box
    /// came from.
    /// </summary>
    public class BoxDeliveryFayePush : IBoxDeliveryFayePush, IJSonSerializable {
        private const string AlbumIdKey = "album_id";
        private const string TierIdKey = "tier_id";
        private const string BoxSourceTypeKey = "box_source_type";
        
        public int AlbumId { get; set; }
        public int TierId { get; set; }
        public BoxSource BoxSourceType { get; set; }

        /// <summary>
        /// Reads the object's data from <see cref="CodeTitans.JSon.IJSonObject"/> representation.
        /// </summary>
        /// <param name="input"><see cref="CodeTitans.JSon.IJSonObject"/> instance that will be used to read the object's data.</param>
        public virtual void Read(IJSonObject input) {
            IJSonObject item;
            
            item = input[AlbumIdKey];
            AlbumId =
                item.Int32Value;
            
            item = input[TierIdKey];
            TierId =
                item.Int32Value;
            
            // The source string must be one of the names BoxSourceConverter knows; any other
            // value, including a different letter case, throws and aborts the read.
            item = input[BoxSourceTypeKey];
            BoxSourceType =
                BoxSourceConverter.FromString(item.StringValue);
        }

        /// <summary>
        /// Writes the object's data to <see cref="CodeTitans.JSon.IJSonWriter"/> representation.
        /// </summary>
        /// <param name="output"><see cref="CodeTitans.JSon.IJSonWriter"/> instance that will be used to write the object's data.</param>
        public virtual void Write(IJSonWriter output) {
            output.WriteMember(AlbumIdKey, AlbumId);
            output.WriteMember(TierIdKey, TierId);
            // Written through the converter, so the value round-trips with Read.
            output.WriteMember(BoxSourceTypeKey, BoxSourceConverter.ToString(BoxSourceType));
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString() {
            return ToJson();
        }
        
        /// <summary>
        /// Converts to JSON.
        /// </summary>
        /// <returns>Converted <see langword="this"/></returns>
        /// <remarks>Uses <see cref="T:CodeTitans.JSon.JSonWriter"/> to perform the conversion.</remarks>
        public string ToJson() {
            var writer = new JSonWriter();
            using(var objectItem = writer.WriteObject())
            {
                objectItem.Write(this);
            }
            return writer.ToString();
        }
    }
}
