/*
 * Immutable holder that pairs a persistent-data string with an Updated flag; ToString formats both
 * for logging.
 */
using CodeTitans.JSon;
using Elrorex.Gdk;
using Elrorex.Gdk.Payload;

namespace Elrorex.Gdk.Payload
{
    public class PersistentDataPayload
    {
        public string PayloadData => _payloadData;

        private readonly bool _updated;

        /// <summary>
        /// The constructor always overwrites this initializer, so passing null still gives a null
        /// PayloadData.
        /// </summary>
        private readonly string _payloadData = string.Empty;

        public bool Updated => _updated;

        public PersistentDataPayload(string payloadData, bool updated)
        {
            _payloadData = payloadData;
            _updated = updated;
        }

        public override string ToString()
        {
            return $"[PersistentDataPayload] [Updated:{Updated}], [PayloadData:{PayloadData}]";
        }
    }
}
