/*
 * Hides the background strips on any side where the game has no margin. On Start it reads the
 * presenter's margin and deactivates the left, right or bottom RectTransforms whose margin is
 * approximately zero. Sides that have a margin keep whatever active state the scene gave them.
 */
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.StateMachine;
using UnityEngine;

namespace SelneTia.JalraTo.CashmanRewards.Views
{
    [RequireComponent(typeof(InGameScalableBackroundPresenter))]
    public class InGameScalableBackroundView : ViewBehaviour<InGameScalableBackroundPresenter>, IEnterStateHandler
    {
        [SerializeField] private RectTransform[] RightRectTreansforms;
        [SerializeField] private RectTransform[] LeftRectTreansforms;
        [SerializeField] private RectTransform[] BottomRectTransforms;


        private void Start()
        {
            var gameMargin = Presenter.GameMargin;

            // Approximately is used because the margins are floats. For example, a left margin of
            // 0 hides every left element.
            if (Mathf.Approximately(gameMargin.Left, 0))
            {
                ShowElements(LeftRectTreansforms, false);
            }

            if (Mathf.Approximately(gameMargin.Right, 0))
            {
                ShowElements(RightRectTreansforms, false);
            }

            if (Mathf.Approximately(gameMargin.Bottom, 0))
            {
                ShowElements(BottomRectTransforms, false);
            }
        }

        private void ShowElements(RectTransform[] areas, bool value)
        {
            // An unassigned array is skipped rather than throwing.
            if (areas != null)
            {
                foreach (var rectTransform in areas)
                {
                    rectTransform.gameObject.SetActive(value);
                }
            }
        }

        public void OnEnterState()
        {
        }
    }
}
