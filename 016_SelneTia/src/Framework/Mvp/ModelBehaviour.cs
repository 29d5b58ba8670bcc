/*
 * Base for models: it requires a DataRouterComponent and an AtlasComponent on the same object and
 * gives subclasses cached access to them, to a static model locator and to the error model. The
 * locator is set either by the first Initialize call or by a scene search, whichever happens
 * first, and all models share it. Reset invalidates the lambdas made through Lambda; subclasses
 * that override Reset call the base to keep that. Unity also calls a public Reset method in the
 * editor when the component is added or reset.
 */
using System;
using UnityEngine;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Utilities.DataRouting;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.Lambda;

namespace SelneTia.Framework.Mvp
{
    [RequireComponent(typeof(DataRouterComponent))]
    [RequireComponent(typeof(AtlasComponent))]
    public class ModelBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Static, so the locator set by one model is the one every model uses.
        /// </summary>
        private static IModelLocator _locator;

        private AtlasComponent _atlas;
        private IDataRouter _router;
        private readonly LambdaCollection _lambdaCollection = new LambdaCollection();

        protected IModelLocator Locator
        {
            get
            {
                if (_locator == null)
                {
                    _locator = FindObjectOfType<SelneTia.JalraTo.Mvp.Models.ApplicationModelLocator>();
                }
                return _locator;
            }
        }

        /// <summary>
        /// Fetched with GetComponent on first use and then cached; virtual so a subclass can supply
        /// another.
        /// </summary>
        protected virtual AtlasComponent Atlas
        {
            get
            {
                if (_atlas == null)
                {
                    _atlas = GetComponent<AtlasComponent>();
                }

                return _atlas;
            }
        }

        protected virtual IDataRouter Router
        {
            get
            {
                if (_router == null)
                {
                    // The component is wrapped once and the same wrapper is returned after that.
                    _router = new DataRouterWrapper(GetComponent<DataRouterComponent>());
                }
                return _router;
            }
        }

        protected ErrorModel ErrorModel
        {
            get
            {
                return Locator.Get<ErrorModel>();
            }
        }

        /// <summary>
        /// The locator that holds this model hands itself over; the first one given is kept.
        /// </summary>
        public virtual void Initialize(IModelLocator modelLocator, ICoreTechContext coreTechContext)
        {
            // A locator already found by a scene search also counts as set, and then the one
            // passed in is not stored.
            if (_locator == null)
            {
                _locator = modelLocator;
            }
        }

        public virtual void Reset()
        {
            InvalidateLambdas();
        }

        /// <summary>
        /// Posts the error to the ErrorModel; no exception is thrown here.
        /// </summary>
        protected virtual void ThrowError(Error error)
        {
            ErrorModel.Post(error);
        }

        protected Action Lambda(Action callback)
        {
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
}
