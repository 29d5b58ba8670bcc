/*
 * Scroller sub-view that exposes its RectTransform, LayoutElement and CanvasGroup. It has
 * visibility control and reports for coming on screen and for starting to leave it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    public interface IBasicScrollerSubView
    {
        RectTransform RectTransform { get; }

        LayoutElement LayoutElement { get; }

        CanvasGroup CanvasGroup { get; }

        void SetVisible(bool isVisible);

        void ReportViewOnScreen(bool isInitialView);

        void ReportViewBeganExitingScreen();
    }
}
