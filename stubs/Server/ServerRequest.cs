// Stands in for the game's server ("Atlas"): one request as the server reads it (path, query, form or JSON body) and the reply it sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    /// <summary>
    /// The parameters of a call, whichever way the client sent them: query string, url-encoded or
    /// multipart form, or the members of a JSON body. A name sent as "name[]" is found under "name"
    /// too, and repeated names keep every value.
    /// </summary>
    public class ServerRequest
    {
        private readonly Dictionary<string, List<string>> _params = new Dictionary<string, List<string>>();

        public string Method { get; private set; }
        public string Path { get; private set; }
        public string Body { get; private set; }
        public JsonNode Json { get; private set; }

        public static ServerRequest Read(HttpListenerRequest request)
        {
            var result = new ServerRequest();
            result.Method = request.HttpMethod;
            // "//api/init" (a host given with a trailing slash) reaches the same handler.
            var path = request.Url.AbsolutePath;
            while (path.Contains("//"))
            {
                path = path.Replace("//", "/");
            }
            result.Path = path.Length > 1 ? path.TrimEnd('/') : path;
            result.AddEncoded(request.Url.Query.TrimStart('?'));

            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                result.Body = reader.ReadToEnd();
            }

            var contentType = request.ContentType ?? string.Empty;
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                result.AddMultipart(contentType);
            }
            else if (result.Body.TrimStart().StartsWith("{") || result.Body.TrimStart().StartsWith("["))
            {
                result.AddJson();
            }
            else if (result.Body.Length > 0)
            {
                result.AddEncoded(result.Body);
            }
            return result;
        }

        public string Get(string name)
        {
            var values = GetAll(name);
            return values.Count > 0 ? values[0] : null;
        }

        public int GetInt(string name, int fallback)
        {
            int value;
            return int.TryParse(Get(name), out value) ? value : fallback;
        }

        public bool GetFlag(string name)
        {
            var value = Get(name);
            return value == "true" || value == "1";
        }

        /// <summary>
        /// Every value sent under the name, "name[]" or "name[...]", as sent.
        /// </summary>
        public List<string> GetAll(string name)
        {
            var result = new List<string>();
            List<string> values;
            if (_params.TryGetValue(name, out values))
            {
                result.AddRange(values);
            }
            foreach (var pair in _params)
            {
                if (pair.Key.StartsWith(name + "["))
                {
                    result.AddRange(pair.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// A list that may come repeated ("ids[]=1&amp;ids[]=2") or comma-joined ("daily,hourly").
        /// </summary>
        public List<string> GetList(string name)
        {
            var result = new List<string>();
            foreach (var value in GetAll(name))
            {
                result.AddRange(value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
            return result;
        }

        public IDictionary<string, List<string>> Params
        {
            get { return _params; }
        }

        private void Add(string name, string value)
        {
            List<string> values;
            if (!_params.TryGetValue(name, out values))
            {
                values = new List<string>();
                _params[name] = values;
            }
            values.Add(value ?? string.Empty);
        }

        private void AddEncoded(string text)
        {
            foreach (var pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                var index = pair.IndexOf('=');
                var name = index < 0 ? pair : pair.Substring(0, index);
                var value = index < 0 ? string.Empty : pair.Substring(index + 1);
                Add(Unescape(name), Unescape(value));
            }
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        private void AddJson()
        {
            try
            {
                Json = JsonNode.Parse(Body);
            }
            catch (Exception)
            {
                return;
            }
            var obj = Json as JsonObject;
            if (obj == null)
            {
                return;
            }
            foreach (var member in obj)
            {
                var array = member.Value as JsonArray;
                if (array != null)
                {
                    foreach (var item in array)
                    {
                        Add(member.Key, item == null ? null : ToText(item));
                    }
                }
                else
                {
                    Add(member.Key, member.Value == null ? null : ToText(member.Value));
                }
            }
        }

        private static string ToText(JsonNode node)
        {
            var value = node as JsonValue;
            string text;
            if (value != null && value.TryGetValue(out text))
            {
                return text;
            }
            return node.ToJsonString();
        }

        private void AddMultipart(string contentType)
        {
            var index = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return;
            }
            var boundary = "--" + contentType.Substring(index + 9).Trim('"', ' ');
            foreach (var part in Body.Split(new[] { boundary }, StringSplitOptions.None))
            {
                var headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headerEnd < 0)
                {
                    continue;
                }
                var headers = part.Substring(0, headerEnd);
                var nameIndex = headers.IndexOf("name=\"", StringComparison.Ordinal);
                if (nameIndex < 0)
                {
                    continue;
                }
                var nameStart = nameIndex + 6;
                var name = headers.Substring(nameStart, headers.IndexOf('"', nameStart) - nameStart);
                var value = part.Substring(headerEnd + 4);
                if (value.EndsWith("\r\n"))
                {
                    value = value.Substring(0, value.Length - 2);
                }
                Add(name, value);
            }
        }
    }

    /// <summary>
    /// What a handler answers: a status, a JSON body and any headers (the Atlas error headers).
    /// </summary>
    public class ServerReply
    {
        public ServerReply(JsonNode body, int status = 200)
        {
            Body = body;
            Status = status;
            Headers = new Dictionary<string, string>();
        }

        public int Status { get; set; }
        public JsonNode Body { get; set; }
        public IDictionary<string, string> Headers { get; private set; }

        /// <summary>
        /// A file's bytes, sent as they are instead of the body.
        /// </summary>
        public byte[] Bytes { get; set; }

        public static ServerReply NotFound(string path)
        {
            return new ServerReply(new JsonObject { ["error"] = "no such call: " + path }, 404);
        }
    }
}
