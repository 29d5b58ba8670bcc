/*
 * Restarts the application after the player returns from a game, once the delayed orientation
 * change has run. A promise chain starts the application, downloads lobby, cabinet-configurator,
 * provider and game assets again, and then continues to the lobby. Unlike the first-launch
 * preloader, it skips the Facebook steps and jackpot loading. DownloadCustomElement passes the
 * cabinet configurator loader's completion, failure and progress on to the promise the chain waits
 * on.
 */
using System;
using IExtensions = System.Collections.IEnumerator;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Presenters;
using SelneTia.Framework.SerializedObject;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Mvp.Presenters
{

	public class CashmanApplicationPreloaderPresenterFromGame : Framework.Mvp.Presenters.ApplicationPreloaderPresenterFromGame
	{
		private PromiseChain _chain;

		public CashmanApplicationPreloaderPresenterFromGame()
		{
		}

		public override void Startup()
		{
			ChangeOrientationAfterDelay(() =>
			{
				Log.Info(this, "Attempting Startup After Game");
				_chain = new PromiseChain();

				_chain.Next(StartApplication)
					.Next(DownloadLobbyAssets)
					.Next(DownloadCustomElement)
					.Next(DownloadProviderAssets)
					.Next(DownloadGameAssets)
					.Then(Lambda(() =>
					{
						ContinueToLobby();
					}));
			});
		}

		protected IPromise DownloadCustomElement()
		{
			IPromise outcome = new Promise();

			var cabinetConfigurator = new JalraTo.Views.CabinetConfiguratorLoader();

			cabinetConfigurator.Load(AssetModel)
				.Then(obj => {
					outcome.Dispatch();
				})
				.Fail(Lambda<Exception>(error =>
				{
					DownloadAssetsExceptionHandler(error);

					outcome.ReportFail(error);
				}))
				.Progress(Lambda<float>(progress =>
				{
					ReportDownloadProgress(progress);

					outcome.ReportProgress(progress);
				}));

			return outcome;
		}
	}
}
