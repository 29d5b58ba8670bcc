/*
 * Promises a Texture from an image URL, or any UnityEngine.Object asset, optionally async and
 * cached.
 */
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Assets
{
	public interface IAssetsModel : IModel
	{
		IPromise<Texture> DownloadImageWithUrl(string url);

		IPromise<T> LoadAsset<T>(string assetUrl, bool asyncMode = true,  bool useCache = false) where T : Object;
	}
}
