/*
 * Base MonoBehaviour for presenters. It gives subclasses typed access to models fetched from a
 * shared locator, and a route to the scene's state machine dispatcher. The locator and the
 * dispatcher are each found by a scene search on first use and cached in static fields that every
 * presenter shares. Dispatch and EnterGate update the application flow model's shop flag for shop
 * triggers before calling the dispatcher. ThrowError posts errors to the error model, and Lambda
 * wraps callbacks in a per-instance collection that InvalidateLambdas disposes.
 */
namespace SelneTia.Framework.Mvp
{
    using System;
    using System.Collections.Generic;
    using JalraTo.Mvp.Models;
    using SelneTia.CyleBex.Core.Promises;
    using Models;
    using Models.Analytics;
    using Models.Application;
    using Models.Assets;
    using Models.Messages;
    using UnityEngine;
    using Utilities.Lambda;
    using VisualStateMachine;
    using ApplicationFlowModel = SelneTia.JalraTo.Mvp.Models.ApplicationFlowModel;
    // The scene's state machine is JalraTo's (the Framework copy is not in any scene).
    using Dispatcher = SelneTia.JalraTo.VisualStateMachine.Dispatcher;

    public class PresenterBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Static, so one cache serves every presenter. Dispatcher is a UnityEngine.Object, so
        /// Unity's == null is true once the cached dispatcher is destroyed, and the next read
        /// searches the scene again.
        /// </summary>
        private static Dispatcher _dispatcherCache;
        private static IModelLocator _locator;

        /// <summary>
        /// Held per presenter, unlike the static caches; every callback made through Lambda is
        /// created here.
        /// </summary>
        private readonly LambdaCollection _lambdaCollection = new LambdaCollection();

        public AssetModel AssetModel
        {
            get { return this.Locator.Get<AssetModel>(); }
        }

        public ApplicationFlowModel ApplicationFlowModel
        {
            get { return Locator.Get<ApplicationFlowModel>(); }
        }

        protected AnalyticsModel AnalyticsModel
        {
            get { return Locator.Get<AnalyticsModel>(); }
        }

        protected ErrorModel ErrorModel
        {
            get { return this.Locator.Get<ErrorModel>(); }
        }

        protected ApplicationModel ApplicationModel
        {
            get { return Locator.Get<ApplicationModel>(); }
        }

        private Dispatcher _dispatcher
        {
            get
            {
                if (_dispatcherCache == null)
                {
                    _dispatcherCache = FindObjectOfType<Dispatcher>();
                }

                return _dispatcherCache;
            }
        }

        protected IModelLocator Locator
        {
            get
            {
                // FindObjectOfType returns null when no ApplicationModelLocator exists. In that
                // case nothing is cached and the next read searches again.
                if (_locator == null)
                {
                    _locator = FindObjectOfType<ApplicationModelLocator>();
                }

                return _locator;
            }
        }

        public IPromise<TAsset> LoadAsset<TAsset>(string assetPath, bool asyncMode = true, bool useCache = true) where TAsset : UnityEngine.Object
        {
            return this.AssetModel.LoadAsset<TAsset>(assetPath, asyncMode, useCache);
        }

        /// <summary>
        /// Forwards to the AssetModel LoadAsset overload that takes many paths and yields one list.
        /// </summary>
        public IPromise<List<TAsset>> LoadAssets<TAsset>(IEnumerable<string> assetUrls, bool asyncMode = true, bool useCache = true) where TAsset : UnityEngine.Object
        {
            return this.AssetModel.LoadAsset<TAsset>(assetUrls, asyncMode, useCache);
        }

        /// <summary>
        /// Virtual so subclasses can intercept triggers. A ShopExit turns the shop flow off in
        /// ApplicationFlowModel first; then the trigger and payload go to the dispatcher.
        /// </summary>
        protected virtual void Dispatch(StateMachineEvents.Triggers trigger, object payload = null)
        {
            if (trigger == StateMachineEvents.Triggers.ShopExit)
            {
                this.ApplicationFlowModel.DisableShopFlow();
            }

            this._dispatcher.Dispatch(trigger, payload);
        }

        protected virtual void ThrowError(Error error)
        {
            this.ErrorModel.Post(error);
        }

        /// <summary>
        /// Posts the error with a new callback that runs the error's own callback, if any, and then
        /// callback, in that order. error.CallBack is read when the wrapper runs, not when it is
        /// built.
        /// </summary>
        protected void ThrowError(Error error, Action callback)
        {
            this.ErrorModel.Post(error.WithCallBack(() =>
                {
                    if (error.CallBack != null)
                    {
                        error.CallBack();
                    }

                    callback();
                }));
        }

        protected void Back<TTrigger>() where TTrigger : struct, IConvertible
        {
            this._dispatcher.Back<TTrigger>();
        }

        /// <summary>
        /// Mirror of Dispatch: a ShopEntry trigger enables the shop flow before the gate is
        /// entered. nextTrigger and payload pass through unchanged.
        /// </summary>
        protected void EnterGate(StateMachineEvents.Triggers trigger, StateMachineEvents.Triggers nextTrigger, object payload = null)
        {
            if (trigger == StateMachineEvents.Triggers.ShopEntry)
            {
                this.ApplicationFlowModel.EnableShopFlow();
            }

            this._dispatcher.EnterGate(trigger, nextTrigger, payload);
        }

        public void ExitGate()
        {
            this._dispatcher.ExitGate();
        }

        /// <summary>
        /// Invokes callback only when it is not null.
        /// </summary>
        protected void ExecuteAction(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Use these for callbacks handed to promises; InvalidateLambdas disposes the collection
        /// that created them.
        /// </summary>
        protected Action Lambda(Action callback)
        {
            return this._lambdaCollection.Create(callback);
        }

        protected Action<T> Lambda<T>(Action<T> callback)
        {
            return this._lambdaCollection.Create(callback);
        }

        protected void InvalidateLambdas()
        {
            this._lambdaCollection.Dispose();
        }
    }
}
