using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets.Mapper
{
    /// <summary>
    /// Base Data container to store assets info.
    /// </summary>
    [Serializable]
    public abstract class AssetsInfoDataBase<T>
    {
        /// <summary>
        /// Defaults for subclasses. The file must sit under a Resources folder so InitFromResource
        /// can load it by its bare name.
        /// </summary>
        protected string jsonDirectory = "Assets/Settings/Resources";
        protected string jsonFilename = "resourceFilesList";
        protected string jsonFileExtension = ".bytes";

        public List<T> Assets = new List<T>();

        /// <summary>
        /// Valid flag.
        /// </summary>
        public abstract bool IsValid();

        /// <summary>
        /// Returns the absolute path of the Assets file.
        /// </summary>
        public string AbsoluteJsonPath
        {
            // This path is for editor-side writes through Save; at run time the file is read
            // through Resources.
            get { return Path.Combine(jsonDirectory, jsonFilename + jsonFileExtension); }
        }

        /// <summary>
        /// Path of the Assets file relative to the project root.
        /// </summary>
        public string ProjectPath
        {
            get { return jsonDirectory + "/" + jsonFilename + jsonFileExtension; }
        }

        public string ResourceRelativeJsonPath
        {
            get { return jsonFilename; }
        }
        
        /// <summary>
        /// Returns the file extension that should be used by the json file.
        /// </summary>
        public string FileExtension
        {
            get { return jsonFileExtension; }
        }

        /// <summary>
        /// Returns json string with all bundled assets info.
        /// </summary>
        public string ToJson()
        {
            string json = JsonUtility.ToJson(this, true);
            json = json.Replace("\\", "/");
            // Runs after the backslash replacement, so escaped "\\" first becomes "//" and then a
            // single "/".
            json = json.Replace("//", "/");
            return json;
        }

        /// <summary>
        /// Populate bundled assets info by json string.
        /// </summary>
        public void PopulateFromJson(string json)
        {
            // Overwrite keeps fields absent from the json. An empty Assets list triggers the
            // manual parse.
            JsonUtility.FromJsonOverwrite(json, this);

            // JsonUtility does not seem to support Deserialization with inheritance
            if (Assets.Count == 0)
            {
                JsonDeserializationTempReplacement(json);
            }
        }

        private void JsonDeserializationTempReplacement(string json)
        {
            // Requires an "Assets" array at the root; a missing key or a non-object root throws.
            Assets.Clear();

            var dict = Json.Deserialize(json) as Dictionary<string, object>;

            List<object> assetObjects = (List<object>)dict["Assets"];
            foreach (var asset in assetObjects)
            {
                T t = GetDataFromDictionary((Dictionary<string, object>)asset);
                Assets.Add(t);
            }
        }

        protected abstract T GetDataFromDictionary(Dictionary<string, object> dict);

        /// <summary>
        /// Store bundled assets info on disk.
        /// </summary>
        public void Save()
        {
            File.WriteAllText(AbsoluteJsonPath, ToJson());
        }

        /// <summary>
        /// Load bundled assets info from disk.
        /// </summary>
        public void InitFromResource()
        {
            // A missing resource gives null and throws on .text.
            TextAsset textAsset = Resources.Load(ResourceRelativeJsonPath) as TextAsset;
            PopulateFromJson(textAsset.text);
        }

    }
}
