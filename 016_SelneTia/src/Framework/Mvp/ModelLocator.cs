/*
 * A Unity component that creates its models lazily, on the first Get. Models come first from the
 * subclass's CreateModels through AddModel, then from child components implementing IModel.
 * InitModels then hands each model the locator and the backend context and raises OnModelsInit.
 * Get looks up a model by requested type and caches the result. Unity's OnApplicationPause and
 * Update are relayed as OnPause and OnUpdate. OnDestroy raises OnModelsDestroy, and ResetModels
 * raises OnModelsReset.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.Framework.Mvp.Models.Messages;

namespace SelneTia.Framework.Mvp
{
    public abstract class ModelLocator : UnityEngine.MonoBehaviour, IModelLocator
    {
        /// <summary>
        /// Set before creation starts, so a Get made during creation or init does not start
        /// creation again. It searches the models added so far instead.
        /// </summary>
        private bool _modelsCreated;
        private ICoreTechContext _coreTechContext;

        public event Action OnModelsInit;
        public event Action OnModelsReset;
        public event Action OnModelsDestroy;

        public event Action<bool> OnPause;
        public event Action OnUpdate;

        private void OnApplicationPause(bool status)
        {
            if (OnPause != null) {OnPause(status);}
        }

        private void Update()
        {
            if (OnUpdate != null) {OnUpdate(); }
        }

        protected abstract void CreateModels();

        private readonly List<IModel> _allModels = new List<IModel>();
        /// <summary>
        /// Keyed by the requested type, not the concrete type. Get&lt;IWalletModel&gt; and
        /// Get&lt;WalletModel&gt; become two entries pointing to the same instance.
        /// </summary>
        private readonly Dictionary<Type, IModel> _modelsCache = new Dictionary<Type, IModel>();

        private void OnDestroy()
        {
            DestroyModels();
        }

        public void ResetModels()
        {
            if (OnModelsReset != null) {OnModelsReset();}
        }

        public TModel Get<TModel>() where TModel : class, IModel
        {
            if (!_modelsCreated)
            {
                _modelsCreated = true;
                CreateAndInitModels();
            }

            var type = typeof(TModel);
            if (_modelsCache.ContainsKey(type)) {
                return (TModel)_modelsCache[type];
            }

            // A linear scan in add order, so when several models implement TModel, the first one
            // added wins.
            foreach (var model in _allModels)
            {
                if (model is TModel) {
                    _modelsCache[type] = model;
                    return (TModel)model;
                }
            }

            // Misses are not cached, so each failing Get scans the whole list again before
            // throwing.
            throw new KeyNotFoundException(type.Name + " not found. Was it added to the ModelLocator?");
        }

        public TComponent GetCoreTechComponent<TComponent>()
        {
            // Searches this GameObject and its children, and returns the first matching component.
            return GetComponentInChildren<TComponent>();
        }

        public ICoreTechContext GetCoreTechContext()
        {
            return _coreTechContext;
        }

        public void SetCoreTechContext(ICoreTechContext coreTechContext)
        {
            _coreTechContext = coreTechContext;
        }

        private void CreateAndInitModels()
        {
            CreateModels();
            RegisterModelBehaviours();
            InitModels();
        }

        private void RegisterModelBehaviours()
        {
            // Model components found in this hierarchy are appended after the ones added by
            // CreateModels.
            var models = GetComponentsInChildren<IModel>();
            foreach (var model in models) {
                AddModel(model);
            }
        }

        protected void AddModel(IModel modelInstance)
        {
            _allModels.Add(modelInstance);
        }

        private void InitModels()
        {
            // Every model gets the locator and the backend context before any model's init runs;
            // with none set yet, the context the bootstrapper stored is used.
            if (_coreTechContext == null)
            {
                _coreTechContext = ApplicationConfigurationStorage.Instance.CoreTechContext;
            }
            // Iterates a copy, so a model that calls AddModel during Initialize does not break the
            // loop. Models added that way are not initialized here.
            foreach (var model in _allModels.ToArray())
            {
                model.Initialize(this, _coreTechContext);
            }
            // Raised only after every model in the snapshot has been initialized, so Init handlers
            // can use any of them.
            if (OnModelsInit != null) { OnModelsInit();}
        }

        private void DestroyModels()
        {
            if (OnModelsDestroy != null) { OnModelsDestroy(); }
        }
    }
}
