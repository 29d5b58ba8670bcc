/*
 * Loads key=value text from the Unity resource named Locale into a dictionary at Init and serves
 * lookups from it. Loading goes through a promise whose success hands the text to the parser and
 * whose failure is logged. Lookups for an empty or unknown key return the key in square brackets,
 * e.g. [TITLE], instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Locale
{
    public class LocaleModel : Model, ILocaleModel
    {
        private Dictionary<string, string> _textDictonary;

        public LocaleModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel)
            : base(modelLocator, router, errorModel)
        {
            _textDictonary = new Dictionary<string, string>();
        }

        protected override void Init()
        {
            LoadTextFromLocaleFile();
        }

        private IPromise<string> LoadLocaleFile()
        {
            Promise<string> promise = new Promise<string>();
            promise.Dispatch(UnityEngine.Resources.Load<TextAsset>("Locale").text);
            return promise;
        }

        protected void LoadTextFromLocaleFile()
        {
            LoadLocaleFile().Then(this.Lambda<string>(ParseLocaleFile)).Fail(this.Lambda<Exception>(error => { Log.Error(this, "File missing: " + error.Message); }));
        }

        private void ParseLocaleFile(string fileContents)
        {
            char[] newLineSeperator = new char[] { '\n' };
            char[] stringSeperator = new char[] { '=' };
            // Lines are split only on '\n'. A line is kept only when splitting it on '=' gives
            // exactly two parts, so a value that contains '=' drops the whole line. Neither side
            // is trimmed, so "A = b" stores the key "A ".
            string[] lines = fileContents.Split(newLineSeperator, StringSplitOptions.None);
            
            foreach (string line in lines)
            {
                if (!string.IsNullOrEmpty(line) && line.Contains("="))
                {
                    string[] lineObj = line.Split(stringSeperator);
                    // The first line for a key wins; later duplicates are ignored.
                    if (lineObj.Length == 2 && !_textDictonary.ContainsKey(lineObj[0]))
                    {
                        _textDictonary.Add(lineObj[0], lineObj[1]);
                    }
                }
            }
        }

        public string Translate(string key, string[] args)
        {
            if (string.IsNullOrEmpty(key) || !_textDictonary.ContainsKey(key))
            {
                return "[" + key + "]";
            }
            string textObject = _textDictonary[key];
            // args fill {0}, {1} and so on in the stored text, then each two-character backslash-n
            // sequence becomes Environment.NewLine.
            string concatedString = string.Format(textObject, args);
            return concatedString.Replace("\\n", System.Environment.NewLine);
        }

        public string Translate(string key)
        {
            if (string.IsNullOrEmpty(key) || !_textDictonary.ContainsKey(key))
            {
                return "[" + key + "]";
            }
            return _textDictonary[key].Replace("\\n", System.Environment.NewLine);
        }

        public string GetDictionaryEntry(string key)
        {
            if (string.IsNullOrEmpty(key) || !_textDictonary.ContainsKey(key))
            {
                return "[" + key + "]";
            }
            // Returns the stored text raw, without the newline replacement Translate applies.
            return _textDictonary[key];
        }
    }
}
