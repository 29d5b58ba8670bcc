/*
 * A base view that finds its TPresenter on the same GameObject on first access and caches it. The
 * attribute requires a PresenterBehaviour on that object.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views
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
                return _presenter;
            }
        }
    }
}
