/*
 * Runs the first-launch startup sequence once the screen has turned to landscape. A promise chain
 * starts the application, then Facebook and sign-in. It downloads lobby, cabinet-configurator,
 * provider and game assets, loads jackpots, and then reports loading complete.
 * DownloadCustomElement fits the cabinet configurator loader into the chain by passing its
 * completion, failure and progress on to a new promise that the chain waits on.
 */
using System;
using IExtensions = System.Collections.IEnumerator;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Assets;
using SelneTia.Framework.Mvp.Presenters;
using SelneTia.Framework.SerializedObject;

namespace SelneTia.JalraTo.Mvp.Presenters
{

	public class CashmanApplicationPreloaderPresenter : Framework.Mvp.Presenters.ApplicationPreloaderPresenter
	{
		private PromiseChain _chain;

		public CashmanApplicationPreloaderPresenter ()
		{
		}

		public override void Startup()
		{
			StartCoroutine(ChangeOrientation(UnityEngine.ScreenOrientation.LandscapeLeft, () =>
			{
				_firstRun = true;
				
				Log.Info(this, "Attempting Startup");
				_chain = new PromiseChain();
	
				// The steps run in the listed order, and each one starts after the previous step's
				// promise completes.
				_chain
					.Next(StartApplication)
					.Next(StartFacebook)
					.Next(SignInToFacebook)
					.Next(DownloadLobbyAssets)
					.Next(DownloadCustomElement)
					.Next(DownloadProviderAssets)
					.Next(DownloadGameAssets)
					.Next(LoadJackpots)
					.Then(Lambda(() =>
					{
						OnLoadingComplete();
					}));
			}));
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

					// The error goes to the shared download handler first and is then reported on
					// the returned promise, so the chain also receives it.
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
