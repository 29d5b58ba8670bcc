/*
 * Serializes an object with Unity's JsonUtility and removes every line that contains any of the
 * given strings. Whenever omitVariables is non-null the JSON is pretty printed so each member sits
 * on its own line. The kept lines are joined with newlines, or with nothing when prettyPrint is
 * false.
 */
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Core.Json
{
    public static class JsonUtility
    {
        public static string ToJson(object source, bool prettyPrint, params string[] omitVariables)
        {
            var json = UnityEngine.JsonUtility.ToJson(source, omitVariables != null);

            // Non pretty print should be a simple return
            if (omitVariables == null)
            {
                return json;
            }

            // Remove unwanted variables
            var jsonList = json.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries).ToList();

            // Walking backwards keeps unvisited indices stable after RemoveAt.
            for (var i = jsonList.Count - 1; i >= 0; --i)
            {
                foreach (var omitVariable in omitVariables)
                {
                    if (jsonList[i].Contains(omitVariable))
                    {
                        jsonList.RemoveAt(i);
                        // Index i now holds the next line; if it closes an object or array, the
                        // previous line loses its trailing comma, so removing "b": 2 from {"a": 1,
                        // "b": 2} leaves "a": 1.
                        if (i > 0 && i < jsonList.Count && (jsonList[i].TrimStart().StartsWith("}") || jsonList[i].TrimStart().StartsWith("]")))
                        {
                            jsonList[i - 1] = jsonList[i - 1].TrimEnd().TrimEnd(',');
                        }
                        break;
                    }
                }
            }

            var jsonSeparator = prettyPrint ? "\n" : string.Empty;
            return string.Join(jsonSeparator, jsonList.ToArray());
        }
    }
}
