/*
 * Loads key=value localization text into the shared _locale dictionary from two files: a base file
 * and a platform file chosen in the constructor (-iOS on iPhone, -Android otherwise). Initialize
 * starts both loads, each completed file is parsed line by line, and GetDictionaryEntry reads the
 * result.
 */
using UnityEngine;
using SelneTia.Framework.Mvp.Models.Locale.Impl;
using SelneTia.Framework.Mvp.Models.Locale;
using SelneTia.CyleBex.Core.Promises;
using System;
using LocaleModel = SelneTia.Framework.Mvp.Models.Locale.Impl.LocaleModel;

namespace SelneTia.JalraTo.Mvp.Models.Locale
{
	public class CashmanLocaleModel : LocaleModel, ICashmanLocaleModel
	{
		private const string FileNameLocale = "Localization/locale";

		private readonly string _fileNameLocalePlatform;
		private const string _languageCode = "en-us";

		public CashmanLocaleModel()
		{
			_fileNameLocalePlatform = FileNameLocale + (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer ? "-iOS" : "-Android");
		}

		public string LanguageCode {
			get {
				return _languageCode;
			}
			set {
                CoreTechContext.User.LanguageCode = _languageCode;
			}
		}

		public override void Load(string localePath)
		{
			LoadLocale (localePath)
				.Then (OnLocaleLoadComplete)
				.Fail(OnLocaleLoadFailed);

		}

		protected override void Initialize()
		{
			Load (FileNameLocale);
			Load (_fileNameLocalePlatform);
		}

		protected override void OnLocaleLoadComplete(string fileContents)
		{
			string[] lines = fileContents.Split(new string[] {"\r\n", "\n"}, StringSplitOptions.None);

			foreach (string line in lines)
			{
				if (!string.IsNullOrEmpty(line))
				{
					int splitIndex = line.IndexOf("=", StringComparison.Ordinal);
					int keyIndex = 0;

					// Lines without '=' (index -1) or with an empty key (index 0) are skipped. The
					// key is the text before the first '=', so "a=b=c" gives key "a" and value
					// "b=c".
					if (splitIndex >= keyIndex + 1)
					{
						string key = line.Substring(keyIndex, splitIndex);

						// An existing key is kept, so for a key present in both files the file
						// parsed first wins.
						if (!_locale.ContainsKey(key))
						{
							string entry = line.Substring(splitIndex + 1);

							_locale.Add(key, entry);
						}
					}
				}
			}
		}

		public string GetDictionaryEntry(string key)
		{
			if (string.IsNullOrEmpty(key) || !_locale.ContainsKey(key))
			{
				// A missing or empty key returns the key in brackets, for example "[title]",
				// instead of throwing.
				return "[" + key + "]";
			}

			return _locale[key];
		}
	}
}
