/*
 * Carries the status of one album and converts it to and from JSON. Read fills every property from
 * its named member: the nested trading status goes through the shared JSON helper, and the two
 * maps are rebuilt from JSON objects whose member names are decimal integers. Write emits the same
 * five members in the same order and key format, so Read can read its output back. ToString and
 * ToJson both return that JSON text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Infrastructure.Rest;

namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class UserAlbumStatus : IUserAlbumStatus, CodeTitans.JSon.IJSonSerializable, CodeTitans.JSon.IJSonWritable, CodeTitans.JSon.IJSonReadable
    {
        private const String AlbumIdKey = "album_id";
        private const String MessageKey = "message";
        private const String TradingStatusKey = "trading_status";
        private const String ItemsKey = "items";
        private const String UnopenedBoxesKey = "unopened_boxes";

        public UserAlbumStatus()
        {
        }

        public Int32 AlbumId { get; set; }

        public String Message { get; set; }

        public ITradingStatus TradingStatus { get; set; }

        public IDictionary<Int32, ItemState> Items { get; set; }

        public IDictionary<Int32, Int32> UnopenedBoxes { get; set; }

        /// <summary>
        /// Every property is replaced, never merged. Both maps are built as new dictionaries, so
        /// after Read they are non-null even when their JSON objects are empty.
        /// </summary>
        public virtual void Read(CodeTitans.JSon.IJSonObject input)
        {
            CodeTitans.JSon.IJSonObject inputChild;
            inputChild = input[AlbumIdKey];
            this.AlbumId = inputChild.Int32Value;
            inputChild = input[MessageKey];
            this.Message = inputChild.StringValue;
            inputChild = input[TradingStatusKey];
            // The nested object becomes the concrete TradingStatus type named here, which is the
            // type Write later casts back to.
            this.TradingStatus = global::SelneTia.CyleBex.Infrastructure.Rest.JSon.ToObject<global::SelneTia.CyleBex.Collectables.Model.Impl.TradingStatus>(inputChild);
            {
                Dictionary<Int32, ItemState> items;
                {
                    items = new Dictionary<Int32, ItemState>();
                    foreach (KeyValuePair<String, CodeTitans.JSon.IJSonObject> itemChild in input[ItemsKey].ObjectItems)
                    {
                        Int32 key;
                        // Member names must parse as Int32. Int32.Parse throws FormatException on
                        // a name like "a" and OverflowException on one above 2147483647. Names
                        // "07" and "7" both give key 7, and the indexer assignment lets the later
                        // one win.
                        key = Int32.Parse(itemChild.Key);
                        inputChild = itemChild.Value;
                        // ItemStateConverter turns each member's string value into an ItemState.
                        items[key] = ItemStateConverter.FromString(inputChild.StringValue);
                    }
                }
                this.Items = items;
            }
            {
                Dictionary<Int32, Int32> unopenedBoxes;
                {
                    unopenedBoxes = new Dictionary<Int32, Int32>();
                    foreach (KeyValuePair<String, CodeTitans.JSon.IJSonObject> itemChild in input[UnopenedBoxesKey].ObjectItems)
                    {
                        Int32 key;
                        key = Int32.Parse(itemChild.Key);
                        inputChild = itemChild.Value;
                        // Box counts are read with Int32Value. This parallels the items map, but
                        // the values are numbers, not strings.
                        unopenedBoxes[key] = inputChild.Int32Value;
                    }
                }
                this.UnopenedBoxes = unopenedBoxes;
            }
        }

        /// <summary>
        /// Items and UnopenedBoxes must be non-null because each foreach runs over them directly.
        /// Read always leaves both set.
        /// </summary>
        public virtual void Write(CodeTitans.JSon.IJSonWriter output)
        {
            output.WriteMember(UserAlbumStatus.AlbumIdKey, this.AlbumId);
            output.WriteMember(UserAlbumStatus.MessageKey, this.Message);
            using (CodeTitans.JSon.IJSonWriterObjectItem objectWriter = output.WriteObject(TradingStatusKey))
            {
                global::SelneTia.CyleBex.Collectables.Model.Impl.TradingStatus itemValue;
                // The cast throws InvalidCastException when TradingStatus holds any other
                // ITradingStatus implementation, so only the Impl type can be written.
                itemValue = (global::SelneTia.CyleBex.Collectables.Model.Impl.TradingStatus)this.TradingStatus;
                objectWriter.Write(itemValue);
            }
            using (CodeTitans.JSon.IJSonWriterObjectItem objectWriter = output.WriteObject(UserAlbumStatus.ItemsKey))
            {
                foreach (KeyValuePair<Int32, ItemState> pair in this.Items)
                {
                    ItemState itemValue;
                    itemValue = pair.Value;
                    // Integer keys become member names through ToString, so key 12 is written as
                    // "12" and parses back to 12 in Read.
                    objectWriter.WriteMember(pair.Key.ToString(), ItemStateConverter.ToString(itemValue));
                }
            }
            using (CodeTitans.JSon.IJSonWriterObjectItem objectWriter = output.WriteObject(UserAlbumStatus.UnopenedBoxesKey))
            {
                foreach (KeyValuePair<Int32, Int32> pair in this.UnopenedBoxes)
                {
                    objectWriter.WriteMember(pair.Key.ToString(), pair.Value);
                }
            }
        }

        public override String ToString()
        {
            return ToJson();
        }

        public String ToJson()
        {
            CodeTitans.JSon.JSonWriter writer;
            writer = new CodeTitans.JSon.JSonWriter();
            using (CodeTitans.JSon.IJSonWriterObjectItem objectWriter = writer.WriteObject())
            {
                objectWriter.Write(this);
            }
            return writer.ToString();
        }
    }
    
}
