/*
 * Base class for asset lists stored as JSON text. Subclasses set the file name and element type.
 * JsonUtility writes and reads only the public Assets list, because the protected path fields are
 * not serialised. InitFromResource loads the file from Resources and overwrites the fields, and
 * Save writes it back under jsonDirectory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Mapper
{
	[Serializable]
	public abstract class AssetsInfoDataBase<T>
	{
		protected string jsonDirectory = "Assets/Settings/Resources";
		protected string jsonFilename = "resourceFilesList";
		protected string jsonFileExtension = ".bytes";
		public List<T> Assets = new List<T>();

		public string AbsoluteJsonPath
		{
			get { return Path.Combine(jsonDirectory, jsonFilename + jsonFileExtension); }
		}

		public string ProjectPath
		{
			get { return jsonDirectory + "/" + jsonFilename + jsonFileExtension;}
		}

		public string ResourceRelativeJsonPath {
			// Resources.Load takes a path relative to a Resources folder and without an extension,
			// so only the file name is used.
			get { return jsonFilename; } 
		}

		public string FileExtension
		{
			get { return jsonFileExtension; }
		}

		public string ToJson()
		{
			var json = JsonUtility.ToJson(this, true);

			return json;
		}

		public void PopulateFromJson(string json)
		{
			JsonUtility.FromJsonOverwrite(json, this);
		}

		public void Save()
		{
			File.WriteAllText(AbsoluteJsonPath, ToJson());
		}

		public void InitFromResource()
		{
			// The file must exist under Resources. Otherwise the cast yields null and reading text
			// throws NullReferenceException.
			var jsonTextFile = Resources.Load(ResourceRelativeJsonPath) as TextAsset;
			PopulateFromJson(jsonTextFile.text);
		}

		public abstract bool IsValid();
		protected abstract T GetDataFromDictionary(Dictionary<string, object> dict);
	}
}
