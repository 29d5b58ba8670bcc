/*
 * Loads key=value text from a Unity resource into a dictionary and translates keys with it.
 * Initialize loads the resource named Locale; Load first empties the dictionary, then parses the
 * text in the success callback. Missing keys come back wrapped in square brackets, so gaps stay
 * visible on screen.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Promises.Impl;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Locale.Impl
{
    public class LocaleModel : Model
    {
        protected Dictionary<string, string> _locale = new Dictionary<string, string>();

        public string LanguageCode
        {
            get { return CoreTechContext.User.LanguageCode; }
            set { CoreTechContext.User.LanguageCode = value; }
        }

        protected override void Initialize()
        {
            Load("Locale");
        }

        public virtual void Load(string localePath)
        {
            Unload();

            LoadLocale(localePath)
            .Then(OnLocaleLoadComplete)
            .Fail(OnLocaleLoadFailed);
        }

        protected virtual IPromise<string> LoadLocale(string localePath)
        {
            var loadPromise = new DisposablePromise<string>();

            // The asset is read synchronously and the promise dispatched before it is returned.
            loadPromise.Dispatch(Resources.Load<TextAsset>(localePath).text);

            return loadPromise;
        }

        protected virtual void OnLocaleLoadComplete(string fileContents)
        {
            char[] seperator = new[] { '=' };
            var lines = fileContents.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            foreach (var line in lines)
            {
                if (string.IsNullOrEmpty(line) || !line.Contains("=")) { continue; }

                var keyValue = line.Split(seperator);

                // A line with more than one '=' splits into three or more parts and is dropped, as
                // is any repeated key, where the first value wins; for example a=b=c is skipped.
                if (keyValue.Length != 2 || _locale.ContainsKey(keyValue[0])) { continue; }

                _locale.Add(keyValue[0], keyValue[1]);
            }
        }

        protected virtual void OnLocaleLoadFailed(Exception error)
        {
            Log.Error(this, "File missing: " + error.Message);
        }

        public virtual void Unload()
        {
            _locale.Clear();
        }

        public virtual string Translate(Enum key)
        {
            return Translate(key.ToString());
        }

        public virtual string Translate(Enum key, params string[] args)
        {
            return Translate(key.ToString(), args);
        }

        public virtual string Translate(string key,  params string[] args)
        {
            if (string.IsNullOrEmpty(key) || !_locale.ContainsKey(key))
            {
                return "[" + key + "]";
            }

            // Placeholders such as {0} are filled from args, then literal backslash-n pairs become
            // real line breaks; for example Hi {0}\n with args Ann gives Hi Ann followed by a
            // newline.
            var value = string.Format(_locale[key], args);
            return value.Replace("\\n", System.Environment.NewLine);
        }

        /// <summary>
        /// Unlike the args overload, no string.Format runs, so braces in the value come through
        /// unchanged.
        /// </summary>
        public virtual string Translate(string key)
        {
            if (string.IsNullOrEmpty(key) || !_locale.ContainsKey(key)) { return "[" + key + "]"; }
            return _locale[key].Replace("\\n", System.Environment.NewLine);
        }
    }
}
