/*
 * Exposes build and host configuration held in lazily created singletons. BuildNumber and
 * DebugConsoleEnabled read the storage class in this file, while NewRelicToken and AtlasHost read
 * the storage under Application.Impl. The storage starts with defaults (debug console on and a
 * built-in host), and assigning Data once replaces them by parsing the dictionary. A second
 * assignment throws.
 */
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.Framework.Mvp.Models.ApplicationConfiguration
{
    public class ApplicationConfigurationModel : Model, IApplicationConfigurationModel
    {
        public ApplicationConfigurationModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel)
            : base(modelLocator, router, errorModel)
        {
        }

        public string BuildNumber
        {
            get { return ApplicationConfigurationStorage.Instance.BuildNumber;  }
        }

        public string NewRelicToken
        {
            get { return Application.Impl.ApplicationConfigurationStorage.Instance.NewRelicToken;  }
        }

		public string AtlasHost
		{

			get{ return Application.Impl.ApplicationConfigurationStorage.Instance.AtlasHost; }
		}

		public bool DebugConsoleEnabled
		{
			get { return ApplicationConfigurationStorage.Instance.DebugConsoleEnabled; }
		}
    }

    public class ApplicationConfigurationStorage
    {
        private static ApplicationConfigurationStorage _instance;
		private Dictionary<string, object> _configData;

		private ApplicationConfigurationStorage()
        {
            DebugConsoleEnabled = true;
            AtlasHost = "http://csm-uat-aio01.example/";
        }

        public static ApplicationConfigurationStorage Instance
        {
            get { return _instance ?? (_instance = new ApplicationConfigurationStorage()); }
        }
        public Dictionary<string, object> Data
        {
            get { return _configData; }
            set
            {
                // Once data is set it cannot be replaced; a second assignment throws before
                // anything is parsed.
                if (_configData != null)
                    throw new System.Exception("Config data should be set only once");

                _configData = value;
                ParseConfig();
            }
        }

        public string BuildNumber { get; private set; }

        public string NewRelicToken { get; private set; }

        public bool DebugConsoleEnabled { get; private set; }

        public string AppsFlyer { get; private set; }

		public string AtlasHost { get; private set; }

		private void ParseConfig()
        {
            BuildNumber = getValue("buildNumber", _configData);
            NewRelicToken = getValue("newRelicToken", _configData);
            // Only the exact text "true" turns the console on; a missing key yields null and
            // therefore false, which overrides the true default.
            DebugConsoleEnabled = getValue("debugConsoleEnabled", _configData) == "true";
            // A missing atlasHost key sets null, which replaces the built-in host set by the
            // constructor.
            AtlasHost = getValue("atlasHost", _configData);
            AppsFlyer = getValue("appsFlyer", _configData);
        }

        private string getValue(string key, Dictionary<string, object> data)
        {
            // A missing key gives null; a present value is turned into text with ToString.
            if(!data.ContainsKey(key))
                return null;

            return data[key].ToString();
        }
    }
}
