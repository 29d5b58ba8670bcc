using System;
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
			Locator.OnModelsDestroy -= DoDestroy;
            Locator.OnModelsReset -= DoReset;

			// Lambdas are invalidated before Destroy runs.
			_lambdaCollection.Dispose();
			Destroy();
			}

		protected virtual void Destroy()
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
