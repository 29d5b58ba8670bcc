/*
 * Reads config.json from the streaming assets path with FileDownloader and sets
 * DebugConsoleEnabled from its contents. LoadConfigFile returns a promise that is dispatched after
 * parsing, or failed with the download error.
 */
using System.IO;
using UnityEngine;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Mvp.Models.Assets.Downloader;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.CyleBex.Context;

namespace SelneTia.JalraTo.Core.Components
{
    public class CashmanApplicationConfigurationStorage
    {
        /// <summary>
        /// JsonUtility needs the class to be serializable and the field name to match the JSON key.
        /// </summary>
        [System.Serializable]
        class ConfigData
        {
            public string beltalia;
        }

        private const string _configFileName = "config.json";
        private ConfigData _configData;
        public bool DebugConsoleEnabled {get;private set;}

        private string ConfigFilePath { get { return Path.Combine(UnityExtensions.StreamingAssetsPath, _configFileName); } }


        /// <summary>
        /// If the download fails, the error is logged and passed on through outcome.ReportFail, and
        /// DebugConsoleEnabled keeps its current value.
        /// </summary>
        public IPromise LoadConfigFile()
        {
            FileDownloader fileDownloader = new FileDownloader();
            IPromise outcome = new Promise();

            fileDownloader.Download(ConfigFilePath, FileContentType.Text)
            .Then((downloadFile) =>
                  { LoadConfigFromJSON(downloadFile.Text); outcome.Dispatch(); })
            .Fail((ex) =>
                  {
                UnityEngine.Debug.LogFormat("LoadConfigFile error:{0}", ex.Message);
                outcome.ReportFail(ex);
            });
            return outcome;
        }

        private void LoadConfigFromJSON(string jsonString)
        {
            ConfigData configData = JsonUtility.FromJson<ConfigData>(jsonString);
            // Only the exact lowercase string "true" enables the console; a missing key, "True" or
            // "1" leaves it off.
            DebugConsoleEnabled = configData.beltalia == "true";
        }

    }
}
