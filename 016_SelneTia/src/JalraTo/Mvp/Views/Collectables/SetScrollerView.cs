/*
 * Scrolls between set pages and keeps the navigation buttons disabled while the current set still
 * needs its first-visit tooltip, refreshing them once that tooltip is shown. The first sub-view
 * that is given data also receives the presenter's initial payload, once per scroller.
 */
using System;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Presenters;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    [RequireComponent(typeof(ScrollRect))]
    public class SetScrollerView : ScrollerView<SetScrollerPresenter, ISet, ISetViewPayload, SetView>
    {
        bool _viewReceivedInitialOpenPopupPayload;

        protected override string SubViewPrefabTag => "SetView";

        protected override bool AreNavigationButtonsInteractable()
        {
            // Navigation needs the base condition, a current view, and no pending first-visit
            // tooltip for that view's set.
            return base.AreNavigationButtonsInteractable() && CurrentView != null && !Presenter.IsFirstVisitTooltipRequired(CurrentView.Data);
        }

        protected override string SwipeSoundClip => "audio/CR Transition In 2";

        protected override void Subscribe()
        {
            base.Subscribe();

            Presenter.FirstVisitTooltipShown += OnFirstVisitTooltipShown;
        }

        protected override void Unsubscribe()
        {
            base.Unsubscribe();

            Presenter.FirstVisitTooltipShown -= OnFirstVisitTooltipShown;
        }

        void OnFirstVisitTooltipShown(ISet set)
        {
            // Only a tooltip for the set on screen changes the button state; tooltips for other
            // sets are ignored.
            if (CurrentView.Data.Id == set.Id)
            {
                ScrollerInput.RefreshButtonState();
            }
        }

        protected override void ApplyDataToSubView_Internal(ISet sourceData, SetView view, SubViewPosition viewPosition)
        {
            // The flag makes the first view to receive data, whatever its position, the only one
            // given InitData.
            if (!_viewReceivedInitialOpenPopupPayload)
            {
                _viewReceivedInitialOpenPopupPayload = true;
                SetInitialPayload(view);
            }
            // The set-view log runs each time a sub-view is given a set, not only when the user
            // taps.
            Presenter.LogCollectablesSetViewClicked(sourceData);
            base.ApplyDataToSubView_Internal(sourceData, view, viewPosition);
        }

        void SetInitialPayload(SetView view)
        {
            view.AssignInitialSetViewPayload(Presenter.InitData);
        }
    }
}
