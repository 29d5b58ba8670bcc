/*
 * Maps a JSON object with an optional "box_tiers" array and an optional "unopened_boxes" object to
 * and from two properties. Read leaves a property untouched when its key is absent or null, and
 * Write skips a property that is null, so a missing section stays missing after a round trip.
 * ToString and ToJson both wrap this object in a new top-level JSON object.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Rest;


namespace SelneTia.CyleBex.Collectables.Model.Impl
{
    public class Boxes : IBoxes, IJSonSerializable
    {
        private const string BoxTiersKey = "box_tiers";

        private const string UnopenedBoxesKey = "unopened_boxes";
        public IEnumerable<IBoxTierConfiguration> BoxTiers { get; set; }

        /// <summary>
        /// Keys are numbers parsed from JSON member names; {"3": 2} gives key 3 with value 2.
        /// </summary>
        public IDictionary<int, int> UnopenedBoxes { get; set; }

        public virtual void Read(IJSonObject input)
        {
            IJSonObject item;
            // Checking both Contains and IsNull lets the key be omitted or sent as null; either
            // way BoxTiers keeps its previous value.
            if (input.Contains(BoxTiersKey) && !input[BoxTiersKey].IsNull)
            {
                List<IBoxTierConfiguration> boxTiers = new List<IBoxTierConfiguration>();
                foreach (IJSonObject value in input[BoxTiersKey].ArrayItems)
                {
                    item = value;
                    boxTiers.Add(JSon.ToObject<BoxTierConfiguration>(item));
                }
                BoxTiers = boxTiers;
            }
            if (input.Contains(UnopenedBoxesKey) && !input[UnopenedBoxesKey].IsNull)
            {
                Dictionary<int, int> unopenedBoxes = new Dictionary<int, int>();
                foreach (KeyValuePair<string, IJSonObject> pair in input[UnopenedBoxesKey].ObjectItems)
                {
                    // int.Parse throws on a member name that is not a decimal integer, ending Read
                    // after BoxTiers may already be set.
                    int key = int.Parse(pair.Key);
                    item = pair.Value;
                    unopenedBoxes[key] = item.Int32Value;
                }
                UnopenedBoxes = unopenedBoxes;
            }
        }
        
        public virtual void Write(IJSonWriter output)
        {
            if (BoxTiers != null)
            {
                using (var arrayWriter = output.WriteArray(BoxTiersKey))
                {
                    foreach (var item in BoxTiers)
                    {
                        // The cast expects each element to be a BoxTierConfiguration, as Read
                        // creates; any other implementation throws InvalidCastException.
                        var obj = (BoxTierConfiguration)item;
                        using (IJSonWriterObjectItem objectWriter = arrayWriter.WriteObject())
                        {
                            objectWriter.Write(obj);
                        }
                    }
                }
            }
            if (UnopenedBoxes != null)
            {
                using (var objectWriter = output.WriteObject(UnopenedBoxesKey))
                {
                    foreach (var item in UnopenedBoxes)
                    {
                        // JSON member names are strings, so each key is written with ToString, the
                        // form Read turns back with int.Parse.
                        objectWriter.WriteMember(item.Key.ToString(), item.Value);
                    }
                }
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
