/*
 * Base class for settings objects stored as JSON, read with JsonUtility into the object's own
 * fields after the subclass resets any values the JSON may omit. The path constructor loads from
 * Resources first and falls back to a .json file under streaming assets. CreateInstance builds a
 * subclass from its type name.
 */
using System;
using System.IO;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
	public abstract class SerializableData : ISerializableData
	{
		public static SerializableData CreateInstance(string className, string nameSpace)
		{
			try
			{
				// A name without an assembly is looked up only in the calling assembly and the
				// core library. An unknown name makes CreateInstance throw; the exception is
				// caught and logged and null is returned. A type that is not a SerializableData
				// also yields null.
				var type = Type.GetType(nameSpace + "." + className);
				var obj = Activator.CreateInstance(type) as SerializableData;
				return obj;
			}
			catch (Exception e)
			{
				Log.Error("SerializableData", "SerializableData " + e.Message);
				return null;
			}
			
		}
		
		public override string ToString()
		{
			return JsonUtility.ToJson(this, true);
		}
		
		public virtual void SetData(string json)
		{
			// FromJsonOverwrite leaves fields absent from the JSON untouched, so resetting first
			// stops old values from surviving a reload.
			ResetOmittableValues();
			try
			{
				JsonUtility.FromJsonOverwrite(json, this);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarningFormat("[{0}] Failed to write from json:\n{1}", GetType().ToString(), !string.IsNullOrEmpty(json) ? json  : "[Null String]");
				Console.WriteLine(e);
				throw;
			}
		}

		protected abstract void ResetOmittableValues();

		protected SerializableData(string filePath)
		{
			// Runs before the derived constructor body, so anything that body assigns overwrites
			// the loaded values.
			LoadFromFile(filePath);
		}

		protected SerializableData() {}
		
		public virtual void SaveToFile()
		{
		}

		
		/// <summary>
		/// Save to file at path relative to data path
		/// </summary>
		/// <param name="filePath"></param>
		protected void SaveToFile(string filePath)
		{
			var path = Path.Combine(UnityEngine.Application.dataPath, filePath);
			File.WriteAllText(path, ToString());
		}

		protected void LoadFromFile(string filePath)
		{
			var textAsset = Resources.Load<TextAsset>(filePath);

			string fileText = string.Empty;

			if (textAsset == null)
			{
				filePath = Path.Combine(UnityEngine.Application.streamingAssetsPath, filePath + ".json");

				// Paths that contain "://" are read through WWW, spinning until it is done and
				// blocking the caller. If neither source is found, SetData still runs with an
				// empty string.
				if (filePath.Contains("://"))
				{
					var www = new WWW(filePath);
					do { } while (!www.isDone);
					fileText = www.text;
				}
				else if (File.Exists(filePath))
				{
					fileText = File.ReadAllText(filePath);
				}
			}
			else
			{
				fileText = textAsset.text;
			}

			SetData(fileText);
		}
	}
}
