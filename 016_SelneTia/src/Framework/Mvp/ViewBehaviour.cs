/*
 * Base view that finds its presenter of type TPresenter on the same GameObject, where
 * RequireComponent makes Unity keep a PresenterBehaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Scripting;

namespace SelneTia.Framework.Mvp
{
    [RequireComponent(typeof(PresenterBehaviour))]
    public class ViewBehaviour<TPresenter> : BasicViewBehaviour
        where TPresenter : PresenterBehaviour
    {
        private TPresenter _presenter;
        protected TPresenter Presenter
        {
            get
            {
                if (_presenter == null)
                {
                    _presenter = GetComponent<TPresenter>();
                }
                return GetComponent<TPresenter>();
            }
        }
    }
}
