using System;
using SelneTia.CyleBex.Context;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Application;

namespace SelneTia.Framework.Mvp
{
    /// <summary>
    /// Central access point for models and core components, with app lifecycle events passed on to
    /// them.
    /// </summary>
    public interface IModelLocator
    {
        /// <summary>
        /// Receives the pause flag from the application pause callback.
        /// </summary>
        event Action<bool> OnPause;
        event Action OnUpdate;
        event Action OnModelsInit;
        event Action OnModelsReset;
        event Action OnModelsDestroy;
        /// <summary>
        /// This method is used to access a model.
        /// The models are created and bound during the init process.
        /// Models and presenters cannot be accessed in a static constructor.
        /// </summary>
        TModel Get<TModel>() where TModel : class, IModel;
        /// <summary>
        /// Returns core components, as opposed to the models returned by Get.
        /// </summary>
        TComponent GetCoreTechComponent<TComponent>();
        /// <summary>
        /// The backend context the models and presenters read; set once it has been built.
        /// </summary>
        ICoreTechContext GetCoreTechContext();
        void SetCoreTechContext(ICoreTechContext coreTechContext);
        /// <summary>
        /// This method is not a good practice.
        /// It should only be used in the case of a major error.
        /// </summary>
        void ResetModels();
    }
}
