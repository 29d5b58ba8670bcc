/*
 * A lazily created singleton that reads a JSON config file from the Android package's assets once,
 * when it is constructed, and exposes the values as read-only properties. The first Instance
 * access runs LoadConfiguration, which fetches the raw text. It then runs
 * ParseAndStoreConfiguration, which either leaves HasConfiguration false or copies each known key
 * through small lookup helpers. A missing key becomes an empty string, false, or a numeric
 * default. A boolean is true only when its text, lowercased, equals "true". CoreTechContext is the
 * only value set from outside, through SetCoreTechContext.
 */
namespace SelneTia.Framework.Mvp.Models.Application.Impl
{
    using System.Collections.Generic;
    using System.IO;
    using SelneTia.CyleBex.Context;
    using MiniJSON;
    using UnityEngine;
    using SelneTia.CyleBex.Infrastructure;

    public class ApplicationConfigurationStorage
    {
        private static ApplicationConfigurationStorage _instance;

        /// <summary>
        /// Used as the wake lock timeout when the key is absent. A value that is present is clamped
        /// between the minimum and maximum below.
        /// </summary>
        private const float DEFAULT_WAKELOCK_TIMEOUT_IN_SECONDS = 600.0f;

        private const float MIN_WAKELOCK_TIMEOUT_IN_SECONDS = 60.0f;

        private const float MAX_WAKELOCK_TIMEOUT_IN_SECONDS = 1800.0f;

        private const string ApplicationConfigurationFileName = "config.json";

        private ApplicationConfigurationStorage()
        {
            LoadConfiguration();
        }

        public bool Automation { get; private set; }

        public string ApplicationVersion { get; private set; }

        public string AppsFlyer { get; private set; }

        public string AtlasHost { get; private set; }

        public string AtlasVersion { get; private set; }

        public string BuildNumber { get; private set; }

        public bool BuildNumberEnabled { get; private set; }

        public ICoreTechContext CoreTechContext { get; private set; }

        public bool DebugConsoleEnabled { get; private set; }

        public EnvironmentType Environment { get; private set; }
        
        public int FacebookAppIdIndex { get; private set; }

        public bool HasConfiguration { get; private set; }

        public string NewRelicToken { get; private set; }

        public bool WakeLockEnabled { get; private set; }

        public float WakeLockTimeout { get; private set; }

        public static ApplicationConfigurationStorage Instance
        {
            get
            {
                // The first access constructs the instance, and the constructor performs the
                // blocking read, so the first caller bears that cost.
                return _instance ?? (_instance = new ApplicationConfigurationStorage());
            }
        }

        private void LoadConfiguration()
        {
            // Note: UnityEngine.Application.streamingAssetsPath, on android will return a path in the apk. Thus we need read via WWW
            var filePath = "jar:file://" + Path.Combine(UnityEngine.Application.dataPath + "!/assets/", ApplicationConfigurationFileName);
            string rawData;

            if (filePath.Contains("://"))
            {
                var www = new WWW(filePath);
                // Busy-waits on isDone so that the constructor returns with the text already
                // available.
                while (!www.isDone) { }

                rawData = www.text;
            }
            else
            {
                rawData = File.ReadAllText(filePath);
            }
            
            ParseAndStoreConfiguration(rawData);
        }

        private void ParseAndStoreConfiguration(string rawData)
        {
            // A null result leaves HasConfiguration false and every other property at its default.
            // A top-level JSON value that is not an object makes this cast throw
            // InvalidCastException.
            var data = (Dictionary<string, object>) Json.Deserialize(rawData);

            if (data == null)
            {
                HasConfiguration = false;
                return;
            }
            
            SetConfigurationData(data);
        }

        private void SetConfigurationData(Dictionary<string, object> value)
        {
            HasConfiguration = true;
            // Each boolean compares lowercased text, so "true", "True" and "TRUE" all count. A
            // JSON true reaches this code as a bool whose ToString gives "True".
            Automation = GetValue("automation", value).ToLower() == "true";
            BuildNumber = GetValue("buildNumber", value);
            BuildNumberEnabled = GetValue("buildNumberEnabled", value).ToLower() == "true";
            NewRelicToken = GetValue("newRelicToken", value);
            DebugConsoleEnabled = GetValue("debugConsoleEnabled", value).ToLower() == "true";
            AtlasHost = GetValue("atlasHost", value);
            AppsFlyer = GetValue("appsFlyer", value);
            // An absent key gives an empty string, which maps to Invalid.
            Environment = GetEnvironmentType(GetValue("environment", value));
            ApplicationVersion = UnityEngine.Application.version;
            // For example, version 2.3.15 gives 2.3.0 when buildNumberEnabled is not true;
            // otherwise the full version is used. A version with no dot makes Substring throw,
            // because LastIndexOf returns -1.
            AtlasVersion = BuildNumberEnabled
                ? ApplicationVersion
                : $"{ApplicationVersion.Substring(0, ApplicationVersion.LastIndexOf('.'))}.0";
            
            SetWakeLockValues(value);
            SetFacebookAppIdIndex(value);
        }

        public void SetCoreTechContext(ICoreTechContext coreTechContext)
        {
            CoreTechContext = coreTechContext;
        }

        private void SetWakeLockValues(Dictionary<string,object> value)
        {
            WakeLockEnabled = GetValue("wakeLockEnabled", value).ToLower() == "true";

            // Without the key the timeout is this default.
            float wakeLockTimeout = DEFAULT_WAKELOCK_TIMEOUT_IN_SECONDS;
            WakeLockTimeout = wakeLockTimeout;

            // A value that is present is parsed and then clamped, so 30 becomes 60 and 3600
            // becomes 1800. Text that is not a number throws from float.Parse, and the timeout
            // keeps the default set just above.
            if (TryGetFloatValue("wakeLockTimeout", value, ref wakeLockTimeout))
            {
                float clampedWakeLockTimeout = Mathf.Clamp(wakeLockTimeout, MIN_WAKELOCK_TIMEOUT_IN_SECONDS, MAX_WAKELOCK_TIMEOUT_IN_SECONDS);
                WakeLockTimeout = clampedWakeLockTimeout;
            }
        }
        
        private void SetFacebookAppIdIndex(Dictionary<string, object> value)
        {
            var appId = 0;
            // The bool result is ignored because appId already holds the fallback of 0 when the
            // key is missing.
            TryGetIntValue("fbAppIdIndex", value, ref appId);
            FacebookAppIdIndex = appId;
        }

        /// <summary>
        /// Matching ignores case, so "Staging" and "STAGING" both give Staging. Null, empty or
        /// unknown names map to Invalid instead of throwing.
        /// </summary>
        private EnvironmentType GetEnvironmentType(string environment)
        {
            if (string.IsNullOrEmpty(environment))
            {
                return EnvironmentType.Invalid;
            }

            switch (environment.ToLower())
            {
                case "staging":
                    return EnvironmentType.Staging;
                case "uat":
                    return EnvironmentType.Uat;
                case "production":
                    return EnvironmentType.Production;
                default:
                    return EnvironmentType.Invalid;
            }
        }

        private string GetValue(string key, Dictionary<string, object> data)
        {
            // A key that is present with a JSON null value makes ToString throw
            // NullReferenceException.
            return data.ContainsKey(key) ? data[key].ToString() : string.Empty;
        }

        /// <summary>
        /// Returns false only when the key is absent. A value that is present but does not parse
        /// throws instead of returning false.
        /// </summary>
        private bool TryGetFloatValue(string key, Dictionary<string, object> data, ref float value)
        {
            if (!data.ContainsKey(key)) return false;
            value = float.Parse(data[key].ToString());
            return true;
        }

        private bool TryGetIntValue(string key, Dictionary<string, object> data, ref int value)
        {
            if (!data.ContainsKey(key)) return false;
            value = int.Parse(data[key].ToString());
            return true;
        }
    }
}
