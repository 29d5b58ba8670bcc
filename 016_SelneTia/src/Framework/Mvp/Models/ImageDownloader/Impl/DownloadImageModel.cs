/*
 * Downloads an image through the core downloader into a texture and returns it as a disposable
 * promise. The promise is created before any download starts. A null or empty url fails it
 * immediately, a downloader failure is forwarded to it, and success dispatches the handler's
 * texture.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.Framework.Promises.Impl;
using UnityEngine;
using UnityEngine.Networking;

namespace SelneTia.Framework.Mvp.Models.ImageDownloader.Impl
{
	public class DownloadImageModel : Model, IDownloadImageModel
	{
		#region Download implementation
		/// <summary>
		/// Download image using <see cref="UnityEngine.Networking.DownloadHandlerTexture"/>
		/// </summary>
		/// <param name="url">Image url</param>
		/// <returns>A promise that needs to be disposed after use, to free up resources</returns>
		public IPromise<Texture> DownloadImageWithUrl(string url)
		{
			IPromise<Texture> outcome = new DisposablePromise<Texture>();

			if (!string.IsNullOrEmpty(url))
			{
				DoDownloadImage(url)
					.Then(download => OnDownloadComplete(download, outcome))
					.Fail(outcome.ReportFail);
			}
			else
			{
				outcome.ReportFail(new Exception("Invalid user image url"));
			}

			return outcome;
		}

		private IPromise<IDownload> DoDownloadImage(string url)
		{
			return CoreTechContext.Downloader.Download(url, new DownloadHandlerTexture());
		}

		private void OnDownloadComplete(IDownload download, IPromise<Texture> outcome)
		{
			// Success depends on the download carrying the DownloadHandlerTexture supplied in
			// DoDownloadImage. Any other handler type makes the cast yield null and fails the
			// outcome.
			var handler = download.Handler as DownloadHandlerTexture;

			if (handler != null)
			{
				outcome.Dispatch(handler.texture);
			}
			else
			{
				outcome.ReportFail(new Exception("Error downloading user image"));
			}
		}
		#endregion
	}
}
