/*
 * Base for data objects filled from JSON. The public constructor reads a text asset from Resources
 * or, when there is none, a .json file under the streaming assets folder. It then overwrites this
 * instance's serialized fields and calls the virtual Init hook.
 */
using UnityEngine;
using System.IO;
using System;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.Framework.Mvp.Models.Assets
{
    public class SerializableData
    {
		public SerializableData(string filePath)
        {
            TextAsset file = Resources.Load<TextAsset>(filePath);
            string data = string.Empty;

            if(file == null)
            {
                // For example, "config" becomes <streamingAssetsPath>/config.json.
                filePath = Path.Combine(UnityEngine.Application.streamingAssetsPath, filePath + ".json");
                if (filePath.Contains("://"))
                {
                    WWW textLoader = new WWW(filePath);

                    // Spins on the calling thread until WWW finishes, so the constructor returns
                    // only once the text is read.
                    while (!textLoader.isDone)
                    {
                        //wait.
                    }
                    data = textLoader.text;
                }
                else
                {
                    data = File.ReadAllText(filePath);
                }
            }
            else
            {
                data = file.text;
            }

            JsonUtility.FromJsonOverwrite(data, this);
            // Init runs inside the base constructor, after the JSON overwrite but before any
            // derived constructor body.
            Init();
        }

		protected SerializableData()
		{
		}

		public static SerializableData CreateInstance(string className, string nameSpace)
		{
			
			try
			{
				// An unknown type makes GetType return null and CreateInstance throw, which is
				// caught and logged. A type that is found but is not a SerializableData yields
				// null through the as cast.
				Type objectType = Type.GetType(nameSpace + "." + className);
				object t = Activator.CreateInstance(objectType);
				return t as SerializableData;
			}catch(Exception e)
			{
				Log.Error("SerializableData", "SerializableData " + e.Message);
				return null;
			}
		}

        protected virtual void Init()
        {
            
        }

        public void SaveToFile(string filePath)
        {
			string fileString = JsonUtility.ToJson(this, true);
            // The path is relative to UnityEngine.Application.dataPath, which is the project's Assets folder
            // in the editor.
            string fullPath = Path.Combine(UnityEngine.Application.dataPath, filePath);
            File.WriteAllText(fullPath, fileString);
            Log.Debug(this, string.Format("JSON saved to: {0}", fullPath));
        }
    }
}
