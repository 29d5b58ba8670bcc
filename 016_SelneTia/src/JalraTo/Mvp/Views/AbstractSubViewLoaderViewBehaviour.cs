/*
 * Base for views that instantiate their sub-view prefabs through a GameObjectLoader on the same
 * object. Subclasses supply the prefab paths. Awake queues one load request per path and starts
 * loading, unless LoadOnAwake is off; in that case the subclass calls LoadSubViews itself.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Util;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views
{
    [RequireComponent(typeof (GameObjectLoader))]
    public abstract class AbstractSubViewLoaderViewBehaviour<TPresenter> : ViewBehaviour<TPresenter>
        where TPresenter : PresenterBehaviour
    {
        [SerializeField] private bool _loadOnAwake = true;

        private GameObjectLoader _gameObjectLoader;

        protected abstract string[] PrefabPaths { get; }

        /// <summary>
        /// Read only in Awake, so changing it afterwards neither starts nor cancels a load.
        /// </summary>
        public bool LoadOnAwake

        {
            get { return _loadOnAwake; }
            set { _loadOnAwake = value; }
        }

        /// <summary>
        /// Subclasses that override Awake must call this; otherwise the loader field stays null and
        /// LoadSubViews cannot run.
        /// </summary>
        protected virtual void Awake()
        {
            _gameObjectLoader = GetComponent<GameObjectLoader>();

            if (LoadOnAwake)
            {
                LoadSubViews();
            }
        }

        private IEnumerable<GameObjectLoadRequest> GetLoadRequests()
        {
            IList<GameObjectLoadRequest> loadRequests = new List<GameObjectLoadRequest>();

            foreach (var prefabPath in PrefabPaths)
            {
                // Each request pairs one prefab path with this GameObject.
                loadRequests.Add(new GameObjectLoadRequest(prefabPath, gameObject));
            }

            return loadRequests;
        }

        protected virtual void LoadSubViews()
        {
            _gameObjectLoader.AddRequests(GetLoadRequests());
            _gameObjectLoader.Load();
        }
    }
}
