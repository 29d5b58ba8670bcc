using System;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;
using SelneTia.Framework.Utilities.Lambda;

namespace SelneTia.Framework.Mvp
	{
	/// <summary>
	/// Subscribes to the locator's lifecycle in its constructor; Init runs only if construction
	/// happens before OnModelsInit is raised.
	/// </summary>
	public abstract class Model : IModel
		{
		protected readonly IModelLocator Locator;
		protected readonly AtlasComponent Atlas;
		protected readonly IDataRouter Router;

		private readonly IErrorModel _errorModel;
		private readonly LambdaCollection _lambdaCollection = new LambdaCollection();

		public Model(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel)
			{
			Locator = modelLocator;
			Atlas = Locator.GetCoreTechComponent<AtlasComponent>();
			Router = router;

			// With no error model given, this model is its own error sink when it implements
			// IErrorModel.
			if (errorModel == null)
				{
				_errorModel = this as IErrorModel;
				}
			else
			    {
			    _errorModel = errorModel;
			    }

			Locator.OnModelsInit += DoInit;
			Locator.OnModelsDestroy += DoDestroy;
			Locator.OnModelsReset += DoReset;
			}

		/// <summary>
		/// For models made without a locator: the locator hands itself and the backend context over
		/// through Initialize(IModelLocator, ICoreTechContext) once every model is added.
		/// </summary>
		protected Model()
			{
			}

		protected IModelLocator ModelLocator { get; private set; }

		protected ICoreTechContext CoreTechContext { get; private set; }

		public void Initialize(IModelLocator modelLocator, ICoreTechContext coreTechContext)
			{
			ModelLocator = modelLocator;
			CoreTechContext = coreTechContext;
			// A model built with a locator is already subscribed by its constructor.
			if (Locator == null)
				{
				ModelLocator.OnModelsDestroy += DoDestroy;
				ModelLocator.OnModelsReset += DoReset;
				}
			Initialize();
			}

		protected TModel Get<TModel>() where TModel : class, IModel
			{
			return ModelLocator.Get<TModel>();
			}

		protected void ThrowError(Error error)
			{
			_errorModel.Post(error);
			}

		#region Init/Destroy

		private void DoInit()
			{
			// Unsubscribing first makes Init run at most once.
			Locator.OnModelsInit -= DoInit;
			Init();
			}

        protected virtual void Init()
		    {
		    }

		protected virtual void Initialize()
			{
			}

		private void DoReset()
		{
            // The reset subscription is kept, so a reset can repeat, each time disposing the
            // lambdas created since the last one.
            _lambdaCollection.Dispose();
            Reset();
		}

		public virtual void Reset()
        {
        }

        private void DoDestroy()
			{
			var locator = Locator ?? ModelLocator;
			locator.OnModelsDestroy -= DoDestroy;
            locator.OnModelsReset -= DoReset;

			// Lambdas are invalidated before Destroy runs.
			_lambdaCollection.Dispose();
			Destroy();
			Dispose();
			}

		protected virtual void Destroy()
		{
		}

		protected virtual void Dispose()
		{
		}

        #endregion

        #region Lambda

        /* Creates a new lambda that will clean itself up */
        protected Action Lambda(Action callback)
        {
            return _lambdaCollection.Create(callback);
        }

        /* Creates a new lambda that will clean itself up, and takes in a parameter of type T */
        protected Action<T> Lambda<T>(Action<T> callback)
        {
            return _lambdaCollection.Create(callback);
        }

        protected void InvalidateLambdas()
        {
            _lambdaCollection.Dispose();
        }

        #endregion
    }
	}
