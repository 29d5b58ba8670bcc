/*
 * Collects named request parameters of any type and renders them in four forms: an escaped query
 * string, a string dictionary, an object dictionary and a Unity WWWForm. Each renderer walks the
 * same map with the same rule: a string or any non-enumerable value is one parameter, any other
 * IEnumerable is expanded element by element, and null values or null elements are dropped. The
 * forms differ only in how expanded elements are keyed: the query string and WWWForm repeat the
 * bare name, while both dictionaries append an index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http
{
    public class UrlVariables
    {
        /// <summary>
        /// Holds values boxed as object; the type given to Add is not kept, so Get relies on the
        /// caller asking for a compatible type.
        /// </summary>
        readonly Dictionary<String,System.Object> _urlVariables;

        public UrlVariables()
        {
            _urlVariables = new Dictionary<string, object>();
        }

        public void Add<TType>(String name, TType value)
        {
            // Adding a name that already exists replaces its value instead of throwing, so the
            // last Add for a name wins.
            if (_urlVariables.ContainsKey(name))
            {
                _urlVariables[name] = value;
            }
            else
            {
                _urlVariables.Add(name,value);
            }
        }

        public TType Get<TType>(String name)
        {
            if (_urlVariables.ContainsKey(name))
            {
                // The cast throws InvalidCastException if the stored value is not a TType; a
                // missing name yields default(TType) instead, for example 0 for int.
                return (TType)_urlVariables[name];
            }
            return default(TType);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var kvp in _urlVariables)
            {
                var values = kvp.Value as IEnumerable;
                // A string is itself an IEnumerable of char; clearing values here keeps it from
                // being split into one parameter per character.
                if( kvp.Value as string != null ) values = null;
                if ( values != null)
                {
                    string key = Uri.EscapeDataString(kvp.Key);
                    foreach (var value in values)
                    {
                        if(value == null) continue;
                        // Example: ids = new[]{1, 2} and q = "a b" give ids=1&ids=2& and q=a%20b&,
                        // each pair followed by an ampersand.
                        sb.AppendFormat("{0}={1}&", key, Uri.EscapeDataString(value.ToString()));
                    }
                }
                else if( kvp.Value != null )
                {
                    sb.AppendFormat("{0}={1}&", Uri.EscapeDataString(kvp.Key), Uri.EscapeDataString(kvp.Value.ToString()));
                }
            }
            // Drops the ampersand left by the last pair; with no non-null values the result is an
            // empty string.
            if (sb.Length > 0) return sb.ToString(0, sb.Length - 1);
            return string.Empty;
        }

        public IDictionary<string, string> ToDictionary()
        {
            var dictionary = new Dictionary<string, string>();
            foreach (var kvp in _urlVariables)
            {
                var values = kvp.Value as IEnumerable;
                if (kvp.Value as string != null) values = null;
                
                if (values != null)
                {
                    // i advances only for non-null elements, so new object[]{1, null, 2} gives
                    // name[0]=1 and name[1]=2 with no gap.
                    int i = 0;
                    foreach (var value in values)
                    {
                        if (value == null) continue;
                        // Indexes elements as name[0], name[1] and so on, as ToObjectDictionary
                        // does, so each element gets its own key.
                        dictionary.Add(string.Format("{0}[{1}]", kvp.Key, i++), value.ToString());
                    }
                }
                else if (kvp.Value != null)
                {
                    dictionary.Add(kvp.Key, kvp.Value.ToString());
                }
            }
            return dictionary;
        }

        public Dictionary<string, object> ToObjectDictionary()
        {
            // Uses the same keys as ToDictionary, but stores the original value objects rather
            // than their ToString text.
            var dictionary = new Dictionary<string, object>();
            foreach (var kvp in _urlVariables)
            {
                var values = kvp.Value as IEnumerable;
                if (kvp.Value as string != null) values = null;

                if (values != null)
                {
                    int i = 0;
                    foreach (var value in values)
                    {
                        if (value == null) continue;
                        dictionary.Add(string.Format("{0}[{1}]", kvp.Key, i++), value);
                    }
                }
                else if (kvp.Value != null)
                {
                    dictionary.Add(kvp.Key, kvp.Value);
                }
            }
            return dictionary;
        }

        public WWWForm ToWWWForm()
        {
            var form = new WWWForm();

            foreach (var kvp in _urlVariables)
            {
                var values = kvp.Value as IEnumerable;
                if (kvp.Value as string != null) values = null;
                if (values != null)
                {
                    var key = kvp.Key;
                    foreach (var value in values)
                    {
                        if (value == null) continue;
                        // Unlike the dictionaries, each element is added under the same bare key,
                        // so the form carries the name once per element.
                        form.AddField(key, value.ToString());
                    }
                }
                else if (kvp.Value != null)
                {
                    form.AddField(kvp.Key, kvp.Value.ToString());
                }
            }
            return form;
        }
    }
}
