/*
 * Holds an album id together with a nested Boxes object, reading both members without presence
 * checks and writing them back in the same shape. Write casts Boxes to the concrete Boxes class
 * before nesting it, so the property must hold that class.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Rest;


namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class BoxesResponse : IBoxesResponse, IJSonSerializable
    {
        private const string AlbumIdKey = "album_id";

        private const string BoxesKey = "boxes";
        public int AlbumId { get; set; }

        public IBoxes Boxes { get; set; }

        public virtual void Read(IJSonObject input)
        {
            IJSonObject item = input[AlbumIdKey];
            AlbumId = item.Int32Value;
            item = input[BoxesKey];
            // The nested object becomes a concrete Boxes, the type the cast in Write needs.
            Boxes = JSon.ToObject<Boxes>(item);
        }
        
        public virtual void Write(IJSonWriter output)
        {
            output.WriteMember(AlbumIdKey, AlbumId);
            Boxes boxes = (Boxes)Boxes;
            using (IJSonWriterObjectItem objectWriter = output.WriteObject(BoxesKey))
            {
                objectWriter.Write(boxes);
            }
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
