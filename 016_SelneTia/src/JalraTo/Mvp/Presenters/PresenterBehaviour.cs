/*
 * Base class for MonoBehaviour presenters. It gives them access to models, the state-machine
 * dispatcher, asset loading, error posting and owned callbacks. The dispatcher and model locator
 * are found in the scene once and cached in static fields, so every presenter shares them. Each
 * model property resolves through the locator on every read. Dispatch and EnterGate switch the
 * application's shop flow off or on when passed the shop exit or entry trigger. A generic subclass
 * adds lazy lookup of a view component on the same GameObject.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Application;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.CashmanEventLogger;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.JalraTo.StateMachine;
using SelneTia.Framework.Utilities.Lambda;
using SelneTia.JalraTo.VisualStateMachine;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.Framework.Mvp.Models.Errors;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
	public class PresenterBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Static, so one cached dispatcher serves every presenter. Because it is typed as a Unity
		/// object, the null check also treats a destroyed dispatcher as null and triggers a new
		/// search.
		/// </summary>
		private static Dispatcher dispatcherCache;
		/// <summary>
		/// Owns the callbacks created by Lambda, and disposing it is what InvalidateLambdas does.
		/// </summary>
		private readonly LambdaCollection _lambdaCollection = new LambdaCollection();

		protected ICoreTechContext CoreTechContext
		{
			get { return Locator.GetCoreTechContext(); }
		}

		public IAssetModel AssetModel
		{
			get { return Locator.Get<IAssetModel>(); }
		}

		public IApplicationFlowModel ApplicationFlowModel
		{
			get { return Locator.Get<IApplicationFlowModel>(); }
		}

		protected ICashmanAnalyticsModel AnalyticsModel
		{
			get { return Locator.Get<ICashmanAnalyticsModel>(); }
		}

		protected ICashmanErrorModel ErrorModel
		{
			get { return Locator.Get<ICashmanErrorModel>(); }
		}

		protected ICashmanApplicationModel ApplicationModel
		{
			get { return Locator.Get<ICashmanApplicationModel>(); }
		}

		protected IEventLogger EventLogger
		{
			get { return Locator.Get<IEventLogger>(); }
		}

		protected Dispatcher Dispatcher
		{
			get
			{
				if (dispatcherCache == null)
				{
					dispatcherCache = FindObjectOfType<Dispatcher>();
				}

				return dispatcherCache;
			}
		}

		/// <summary>
		/// Shared by all presenters. Typed as the interface, so its null check compares references
		/// only.
		/// </summary>
		private static IModelLocator _locator;
		protected IModelLocator Locator
        {
            get
            {
				if (_locator == null)
				{
					_locator = FindObjectOfType<ModelLocator>();

					if (_locator == null)
					{
						SelneTia.CyleBex.Core.Logging.Log.Error(this, "You must define a " + typeof(IModelLocator).Name);
					}

					if (_locator.GetCoreTechContext() == null)
					{
						_locator.SetCoreTechContext(ApplicationConfigurationStorage.Instance.CoreTechContext);
					}
				}

				return _locator;
			}
        }

		public IPromise<TAsset> LoadAsset<TAsset>(string assetPath, bool asyncMode = true, bool useCache = true) where TAsset : UnityEngine.Object
		{
			return AssetModel.LoadAsset<TAsset>(assetPath, asyncMode, useCache);
		}

		public IPromise<Sprite> LoadSprite(string assetUrl, string spriteName, bool asyncMode = true, bool useCache = true)
        {
            return AssetModel.LoadSprite(assetUrl, spriteName, asyncMode, useCache);
        }

		public IPromise<List<TAsset>> LoadAssets<TAsset>(IEnumerable<string> assetUrls, bool asyncMode = true, bool useCache = true) where TAsset : UnityEngine.Object
        {
            return AssetModel.LoadAsset<TAsset>(assetUrls, asyncMode, useCache);
        }

		protected virtual void Dispatch(StateMachineEvents.Triggers trigger, object payload = null)
		{
			// Shop flow is disabled before the trigger is dispatched, so the next state already
			// sees it off.
			if (trigger == StateMachineEvents.Triggers.ShopExit)
			{
				ApplicationFlowModel.DisableShopFlow();
			}

			Dispatcher.Dispatch(trigger, payload);
		}

		protected virtual void ThrowError(Error error, bool recordExceptionInNewRelic = true)
        {
            // When requested, records an exception event carrying the error's description under
            // the loading error event before the error is posted.
            if (recordExceptionInNewRelic)
            {
                var exception = new Exception(error.Description);
                EventLogger.RecordExceptionEvent(LoadingEvent.Error, exception);
            }

            ThrowError(error, null);
        }

		protected void ThrowError(Error error, Action callback){
			// The posted error's callback runs the error's own callback first and then the extra
			// one.
			ErrorModel.Post(error.WithCallBack(() => {
				 error.CallBack.Call();
				 callback.Call();
			}, false));
		}

		protected void Back<TTrigger>() where TTrigger : struct, IConvertible
		{
			Dispatcher.Back<TTrigger>();
		}

		protected void EnterGate(StateMachineEvents.Triggers trigger, StateMachineEvents.Triggers nextTrigger, object payload = null, StateMachineEvents.Triggers? overrideExitGateTrigger = null)
		{
			// Shop flow is enabled before entering the gate, mirroring the ShopExit handling in
			// Dispatch.
			if (trigger == StateMachineEvents.Triggers.ShopEntry)
			{
				ApplicationFlowModel.EnableShopFlow();
			}

			Dispatcher.EnterGate(trigger, nextTrigger, payload, overrideExitGateTrigger);
		}

		public void ExitGate(object payload = null)
		{
			Dispatcher.ExitGate(payload);
		}

		/// <summary>
		/// Runs the action (an event or callback) when it is set; a null action is skipped.
		/// </summary>
		protected void ExecuteAction(Action action)
		{
			action.Call();
		}

		protected Action Lambda(Action callback)
        {
            // Callbacks made here belong to this presenter's collection, which InvalidateLambdas
            // disposes.
            return _lambdaCollection.Create(callback);
        }

        protected Action<T> Lambda<T>(Action<T> callback)
        {
            return _lambdaCollection.Create(callback);
        }

        protected void InvalidateLambdas()
        {
            _lambdaCollection.Dispose();
        }
	}

	public class PresenterBehaviour<T> : PresenterBehaviour where T : global::JalraTo.MVP.Presenters.IBaseView
	{
		private T _view;

		protected T View
		{
			get
			{
				// Looks up T on the same GameObject and keeps it. The lookup is retried on later
				// reads while it is still null.
				if (_view == null)
					_view = GetComponent<T>();
				return _view;
			}
		}
	}
}
