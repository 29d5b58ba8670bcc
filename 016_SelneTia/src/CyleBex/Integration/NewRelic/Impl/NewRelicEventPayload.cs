/*
 * Builds a string-keyed attribute dictionary for one event and splits any string longer than the
 * maximum length into numbered parts. With a maximum of 4, "abcdefghij" becomes "key 0" abcd, "key
 * 1" efgh and "key 2" ij. Each key goes through Dictionary.Add, so a repeated key throws.
 */
namespace SelneTia.CyleBex.Integration.NewRelic.Impl
{
    using System.Collections.Generic;

    internal class NewRelicEventPayload
    {
        private readonly Dictionary<string, object> _innerPayload;
        private readonly int _maximumAttributeLength;

        public NewRelicEventPayload(int maximumAttributeLength)
        {
            _maximumAttributeLength = maximumAttributeLength;
            _innerPayload = new Dictionary<string, object>();
        }

        /// <summary>
        /// Returns the live inner dictionary, so later Add calls also show up in what callers hold.
        /// </summary>
        public IDictionary<string, object> ToDictionary()
        {
            return _innerPayload;
        }

        public void Add(string attributesKey, string value)
        {
            // A null or empty value is stored as an empty string.
            if (string.IsNullOrEmpty(value)) value = string.Empty;

            if (value.Length > _maximumAttributeLength)
                AddValueWithPagination(attributesKey, value);
            else
                _innerPayload.Add(attributesKey, value);
        }

        private void AddValueWithPagination(string key, string value)
        {
            var index = 0;

            // A full-length part is added while the value runs past the part's end. A value of
            // length 8 with maximum 4 gives "key 0" abcd, and then the final step gives "key 1"
            // with the last four characters.
            for (; value.Length > EndIndexForPart(index); index++)
            {
                _innerPayload.Add(KeyForPart(key, index), value.Substring(
                    StartIndexForPart(index),
                    _maximumAttributeLength));
            }

            _innerPayload.Add(KeyForPart(key, index), value.Substring(StartIndexForPart(index)));
        }

        private string KeyForPart(string key, int index)
        {
            return string.Format("{0} {1}", key, index.ToString());
        }

        private int StartIndexForPart(int index)
        {
            return _maximumAttributeLength * index;
        }

        private int EndIndexForPart(int index)
        {
            return _maximumAttributeLength * (index + 1);
        }

        public void Add(string attributesKey, string value, string defaultForNullValue)
        {
            // If the default is also null or empty, Add stores an empty string.
            if (string.IsNullOrEmpty(value)) value = defaultForNullValue;

            Add(attributesKey, value);
        }

        public void Add(string attributesKey, IDictionary<string, object> attributes)
        {
            foreach (var attribute in attributes)
            {
                // Each entry of the map becomes "outerKey innerKey", and a value that is not a
                // string becomes null through the cast and is stored as empty.
                var key = string.Format("{0} {1}", attributesKey, attribute.Key);
                Add(key, attribute.Value as string);
            }
        }

        public void Add(string attributesKey, IDictionary<string, object> attributes, string defaultEmptyValue)
        {
            // A null or empty map produces one entry that holds the default under the plain key.
            if (attributes == null || attributes.Count == 0)
                Add(attributesKey, defaultEmptyValue);
            else
                Add(attributesKey, attributes);
        }
    }
}
