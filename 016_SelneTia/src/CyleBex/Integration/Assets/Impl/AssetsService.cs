/*
 * Streams the content of a URL into a file and reports the download through a promise of its own.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;

namespace SelneTia.CyleBex.Integration.Assets.Impl
{
	internal class AssetsService : IAssetsService
	{
		private readonly IFileManager _fileManager;
		private readonly IDownloader _downloader;

		public AssetsService(IFileManager fileManager, IDownloader downloader)
		{
			_fileManager = fileManager;
			_downloader = downloader;
		}

		public IPromise<IDownload> DownloadToFile(string url, string file)
		{
			var outcome = new Promise<IDownload>();
			// The file is opened for writing before the download starts and stays open until the
			// download finishes.
			var fileStream = _fileManager.Write(file);

			var downloadPromise = _downloader.Download(url, new DownloadHandlerStream(fileStream));
			downloadPromise.Progress(progress => outcome.ReportProgress(progress));
			// Both outcomes close the stream before settling the returned promise, so callers see
			// success only once the file is closed; progress is forwarded unchanged.
			downloadPromise.Fail(error =>
			{
				fileStream.Close();
				outcome.ReportFail(error);
			});
			downloadPromise.Then(download =>
			{
				fileStream.Close();
				outcome.Dispatch(download);
			});

			return outcome;
		}
	}
}
