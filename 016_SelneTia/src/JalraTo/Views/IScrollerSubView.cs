/*
 * Scroller sub-view bound to typed source data. Its events pass the view itself, so one handler
 * can serve many views.
 */
using System;

namespace SelneTia.JalraTo.Views
{
    public interface IScrollerSubView<TViewSourceDataType> : IBasicScrollerSubView
    {
        event Action<IScrollerSubView<TViewSourceDataType>> OnViewUpdated;
        event Action<IScrollerSubView<TViewSourceDataType>> OnLoadingViewAborted;

        TViewSourceDataType Data { get; }

        void UpdateView(TViewSourceDataType sourceData, bool isInitialSubView);
    }
}
