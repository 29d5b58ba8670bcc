/*
 * Unity component that builds the asset service on first use from the file manager and downloader
 * components on the same GameObject, and forwards file downloads to it.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.CyleBex.Integration.Assets.Impl;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.CyleBex.Integration.FileManagement;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Assets
{
	[RequireComponent(typeof(FileManagerComponent))]
	[RequireComponent(typeof(DownloaderComponent))]
	public class AssetsComponent : MonoBehaviour
	{
		private IAssetsService _service;

		public FileManagerComponent FileManager;
		public DownloaderComponent Downloader;

		public IAssetsService Service
		{
			get
			{
				if (_service == null)
				{
				
					// References assigned in the inspector are used first; otherwise the
					// components guaranteed by RequireComponent are looked up.
					FileManager = FileManager ?? GetComponent<FileManagerComponent>();
					Downloader = Downloader ?? GetComponent<DownloaderComponent>();
					
					// The factory is run through CoreTechSingleton, and its result is cached in
					// this component.
					_service = CoreTechSingleton.GetOrAddSingletonObject(
						() => new AssetsService(FileManager, Downloader));
				}
				return _service;
			}
		}

		public IPromise<IDownload> DownloadToFile(string url, string file)
		{
			return Service.DownloadToFile(url, file);
		}
	}
}
