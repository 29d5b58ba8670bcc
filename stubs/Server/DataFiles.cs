// Stands in for the game's server ("Atlas"): reads the JSON files in data/ that hold what it serves.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandIn.Server
{
    /// <summary>
    /// Loads data/NAME.json (comments allowed). Before parsing, {{base_url}} becomes the server's own address and
    /// {{now_s}}, {{now_ms}} or {{now_ticks}} the current time in epoch seconds, epoch milliseconds
    /// or .NET ticks, optionally moved by whole days: {{now_ms+30d}}, {{now_s-1d}}.
    /// </summary>
    public class DataFiles
    {
        private static readonly Regex NowToken = new Regex(@"\{\{now_(s|ms|ticks)(?:([+-])(\d+)d)?\}\}");
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly string _directory;
        private readonly string _baseUrl;

        public DataFiles(string directory, string baseUrl)
        {
            _directory = directory;
            _baseUrl = baseUrl;
        }

        public JsonNode Load(string name)
        {
            var text = File.ReadAllText(Path.Combine(_directory, name + ".json"));
            return JsonNode.Parse(Expand(text), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        }

        public JsonObject LoadObject(string name)
        {
            return (JsonObject)Load(name);
        }

        public bool Exists(string name)
        {
            return File.Exists(Path.Combine(_directory, name + ".json"));
        }

        private string Expand(string text)
        {
            text = text.Replace("{{base_url}}", _baseUrl);
            return NowToken.Replace(text, match =>
            {
                var time = DateTime.UtcNow;
                if (match.Groups[2].Success)
                {
                    var days = int.Parse(match.Groups[3].Value);
                    time = time.AddDays(match.Groups[2].Value == "-" ? -days : days);
                }
                switch (match.Groups[1].Value)
                {
                    case "s":
                        return ((long)(time - Epoch).TotalSeconds).ToString();
                    case "ms":
                        return ((long)(time - Epoch).TotalMilliseconds).ToString();
                    default:
                        return time.Ticks.ToString();
                }
            });
        }
    }
}
