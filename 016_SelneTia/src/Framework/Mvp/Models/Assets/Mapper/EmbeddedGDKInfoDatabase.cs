/*
 * Holds per-platform lists of file records (name, signature, local and server file names) and
 * stores them as JSON in a file under the streaming assets folder. PopulateFromJson reads with
 * Unity's JsonUtility first. When that leaves Assets empty, it clears the list and parses the text
 * again with MiniJSON through the dictionary helpers. Lookups go through GetAssetInfoByPlatform,
 * which picks the first entry with a matching platform name, and then search that entry's array.
 * ReadConfigFile loads the file in a coroutine and passes the text to PopulateFromJson, while
 * ToJson and Save write the list back.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Linq;
using System.IO;

namespace SelneTia.Framework.Mvp.Models.Assets.Mapper
{
    [System.Serializable]
    public class EmbeddedGDKInfoDatabase
    {
        [System.Serializable]
        public class GDKAssetInfoData
        {
            public string Name;
            public string Signature;
            public string LocalFileName;
            public string ServerFileName;

            public GDKAssetInfoData(string name, string signature, string localFileName, string serverFileName)
            {
                Name = name;
                Signature = signature;
                LocalFileName = localFileName;
                ServerFileName = serverFileName;
            }
        }

        [System.Serializable]
        public class GDKPlatformAssetInfoData
        {
            public string PlatformName;
            public GDKAssetInfoData[] AssetInfoData;

            public GDKPlatformAssetInfoData(string platformName, GDKAssetInfoData[] assetInfoData)
            {
                PlatformName = platformName;
                AssetInfoData = assetInfoData;
            }
        }

        protected string jsonDirectory = "Assets/StreamingAssets";
        protected string jsonFilename = "GDKFilesList";
        protected string jsonFileExtension = ".bytes";
        public List<GDKPlatformAssetInfoData> Assets = new List<GDKPlatformAssetInfoData>();
       
        public EmbeddedGDKInfoDatabase()
        {
        }

        private GDKAssetInfoData[] GetAssetInfoByPlatform(string platform)
        {
            // Matching is exact and case-sensitive; if two entries share a platform name, only the
            // first is ever used.
            var platformAssetInfo = Assets.Where(x => x.PlatformName == platform).FirstOrDefault();
            if (platformAssetInfo == null)
            {
                return null;
            }
            else
            {
                return platformAssetInfo.AssetInfoData;
            }
        }

        /// <summary>
        /// Returns null when the platform is unknown, its array is null or empty, or no record has
        /// that name; with duplicate names the first record wins.
        /// </summary>
        public GDKAssetInfoData GetAssetInfoByName(string platform, string name)
        {
            GDKAssetInfoData[] gdkInfo = GetAssetInfoByPlatform(platform);
            if (gdkInfo != null && gdkInfo.Length > 0)
            {
                return gdkInfo.Where(x => x.Name == name).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetAssetInfoByName, but keyed on Signature.
        /// </summary>
        public GDKAssetInfoData GetAssetInfoBySignature(string platform, string signature)
        {
            GDKAssetInfoData[] gdkInfo = GetAssetInfoByPlatform(platform);
            if (gdkInfo != null && gdkInfo.Length > 0)
            {
                return gdkInfo.Where(x => x.Signature == signature).FirstOrDefault();
            }
            return null;
        }

        public string AbsoluteJsonPath
        {
            get { return Path.Combine(UnityEngine.Application.streamingAssetsPath, jsonFilename + jsonFileExtension); }
        }

        public string ProjectPath
        {
            // With the defaults this yields "Assets/StreamingAssets/GDKFilesList.bytes", unlike
            // AbsoluteJsonPath, which builds on Application.streamingAssetsPath.
            get { return jsonDirectory + "/" + jsonFilename + jsonFileExtension; }
        }

        public string ResourceRelativeJsonPath
        {
            // Only the bare file name, with no directory or extension.
            get { return jsonFilename; }
        }

        public string FileExtension
        {
            get { return jsonFileExtension; }
        }

        public string FileNameAndExtension
        {
            get { return jsonFilename + jsonFileExtension; }
        }

        public string ToJson()
        {
            string data = JsonUtility.ToJson(this, true);
            data = data.Replace(@"\", @"/").Replace(@"//", "/");
            return data;
        }

        public void PopulateFromJson(string json)
        {
            JsonUtility.FromJsonOverwrite(json, this);
            // JsonUtility leaves fields it cannot read at their current values. An empty Assets
            // list after the overwrite therefore sends the text to the MiniJSON parser.
            if (Assets.Count == 0)
            {
                JsonDeserializationOldWay(json);
            }
        }

        private void JsonDeserializationOldWay(string json)
        {
            Assets.Clear();
            Dictionary<string, object> dict =
                Json.Deserialize(json) as Dictionary<string, object>;
            // If the text is not a JSON object, dict is null and this line throws; a missing
            // "Assets" key throws KeyNotFoundException. In both cases Assets stays cleared.
            List<object> assetDataList = (List<object>)dict["Assets"];
            foreach (object assetData in assetDataList)
            {
                var info = GetGDKPlatformAssetInfoDataFromDictionary((Dictionary<string, object>)assetData);
                Assets.Add(info);
            }
        }

        private T GetValueFromJSON<T>(Dictionary<string, object> dict, string tag, T defaultValue = default(T))
        {
            T returnValue = defaultValue;
            object value = GetObjectFromJSON(dict, tag);
            if (value != null)
            {
                // A present value of the wrong type, such as a number read as string, throws
                // InvalidCastException here rather than falling back to the default.
                T temp = (T)value;
                if (temp != null)
                {
                    returnValue = temp;
                }
            }
            return returnValue;
        }

        private object GetObjectFromJSON(Dictionary<string, object> dict, string tag)
        {
            object value = null;
            dict.TryGetValue(tag, out value);
            return value;
        }

        private GDKPlatformAssetInfoData GetGDKPlatformAssetInfoDataFromDictionary(Dictionary<string, object> dict)
        {
            string platformName = GetValueFromJSON<string>(dict, "PlatformName", string.Empty);
            GDKAssetInfoData[] assetInfoDatab = new GDKAssetInfoData[0];
            var assetInfoDatabArray = GetValueFromJSON<List<object>>(dict, "AssetInfoData");
            if (assetInfoDatabArray != null)
            {
                assetInfoDatab = new GDKAssetInfoData[assetInfoDatabArray.Count];
                for (int i = 0; i < assetInfoDatabArray.Count; i++)
                {
                    assetInfoDatab[i] = GetGDKAssetInfoDataInfoDataFromDictionary((Dictionary<string, object>)assetInfoDatabArray[i]);
                }
            }
            var info = new GDKPlatformAssetInfoData(platformName, assetInfoDatab);
            return info;
        }

        private GDKAssetInfoData GetGDKAssetInfoDataInfoDataFromDictionary(Dictionary<string, object> dict)
        {
            string platformName = GetValueFromJSON<string>(dict, "Name", string.Empty);
            string signature = GetValueFromJSON<string>(dict, "Signature", string.Empty);
            string serverFileName = GetValueFromJSON<string>(dict, "ServerFileName", string.Empty);
            // LocalFileName defaults to the server name, so {"ServerFileName":"a.bin"} yields a
            // record whose local and server names are both "a.bin".
            string fileName = GetValueFromJSON<string>(dict, "LocalFileName", serverFileName);
            var info = new GDKAssetInfoData(platformName, signature, fileName, serverFileName);
            return info;
        }

        public void Save()
        {
            // Overwrites the file at AbsoluteJsonPath with the pretty-printed JSON.
            System.IO.File.WriteAllText(AbsoluteJsonPath, ToJson());
        }

        /// <summary>
        /// Builds a throwaway instance with one sample Android entry and returns its JSON, which
        /// shows the layout the file is expected to have.
        /// </summary>
        public static string GetJsonStructure()
        {
            var gdkInfo = new EmbeddedGDKInfoDatabase();
            var assetInfoData = new EmbeddedGDKInfoDatabase.GDKPlatformAssetInfoData("Android", new GDKAssetInfoData[] { new GDKAssetInfoData("fileName", "signature", "localFileName", "serverFileName") });
            gdkInfo.Assets.Add(assetInfoData);
            return gdkInfo.ToJson();
        }

        public IEnumerator ReadConfigFile()
        {
            string path = AbsoluteJsonPath;
            if (!path.Contains("://"))
            {
                path = "file://" + path;
            }
            WWW textLoader = new WWW(path);

            // The caller must run this enumerator as a coroutine; PopulateFromJson runs only once
            // the request is done.
            while (!textLoader.isDone)
            {
                yield return textLoader;
            }
            PopulateFromJson(textLoader.text);
        }
    }
}
