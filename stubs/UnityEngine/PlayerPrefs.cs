// Stand-in for UnityEngine.PlayerPrefs (Unity engine): preferences kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static readonly object _lock = new object();
        private static Dictionary<string, JsonElement> _values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, JsonElement>();
                    if (File.Exists(FilePath))
                    {
                        _values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? _values;
                    }
                }
                return _values;
            }
        }

        // Read again from the file (under the persistent data path of the time) on next use.
        internal static void Reset()
        {
            lock (_lock)
            {
                _values = null;
            }
        }

        public static bool HasKey(string key)
        {
            lock (_lock)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (_lock)
            {
                Values.Remove(key);
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (_lock)
            {
                JsonElement value;
                int result;
                return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out result) ? result : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (_lock)
            {
                JsonElement value;
                return Values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        private static void Set(string key, object value)
        {
            lock (_lock)
            {
                Values[key] = JsonSerializer.SerializeToElement(value);
            }
        }

        /// <summary>
        /// Nothing reaches the file until Save is called; Unity also writes the preferences when
        /// the application quits, which this stub does not.
        /// </summary>
        public static void Save()
        {
            lock (_lock)
            {
                if (_values == null)
                {
                    return;
                }
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
            }
        }
    }
}
