/*
 * On Awake, reads config.json from the streaming assets folder with WWW inside a coroutine.
 * MiniJSON turns it into a string-keyed dictionary, which is stored on
 * ApplicationConfigurationStorage.Instance. Only then is the scene at build index 1 loaded, so
 * that scene can read the configuration.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.ApplicationConfiguration;
using UnityEngine.SceneManagement;

namespace SelneTia.Framework.Utilities
{
	public class ApplicationBootstrapper : MonoBehaviour
	{
		#region Const fields & properties

		/// <summary>
		/// Build-settings index of the scene loaded after the configuration is stored.
		/// </summary>
		private const int MAIN_SCENE_INDEX = 1;

		#endregion

		private void Awake()
		{
			StartCoroutine(LoadConfig());
		}

		#region Private members
		
		private IEnumerator LoadConfig()
		{
			// There is no need to make the Application Configuration file loading ass standart resources loading.
			// There are no complicated platform-related transformations needed.
			string path = System.IO.Path.Combine(Application.streamingAssetsPath, "config.json");

			WWW loader = new WWW(path);
			// Yields each frame until the read completes, so that loader.text is complete.
			while (!loader.isDone)
				yield return loader;
			
			ParseAndStoreConfig(loader.text);
			StartApp();
		}

		private void ParseAndStoreConfig(string rawData)
		{
			// A non-null result that isn't a dictionary, such as a top-level JSON array, makes
			// this cast throw.
			Dictionary<string, System.Object> data = (Dictionary<string, System.Object>)MiniJSON.Json.Deserialize(rawData);
			ApplicationConfigurationStorage.Instance.Data = data;
		}

		private void StartApp()
		{
			SceneManager.LoadScene(MAIN_SCENE_INDEX);
		}

		#endregion
	}
}
