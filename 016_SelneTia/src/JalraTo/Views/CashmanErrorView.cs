/*
 * Subscribes to its presenter's dismiss event on start and plays the ScaleIn trigger. On dismiss
 * it unsubscribes, destroys its GameObject and sets the ScaleOut trigger.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
    [RequireComponent(typeof(Animator))]
	public class CashmanErrorView : DefaultErrorView
    {
	    private Animator _animator;

        private void Start()
        {
            InitListeners();
            Presenter.OnDismiss += OnDismiss;

            // RequireComponent keeps an Animator on this object for this lookup.
            _animator = GetComponent<Animator>();

            StartScaleInAnimation();
        }

        private void OnDismiss()
        {
            // Unsubscribing first means a repeated dismiss event does not run this handler again.
            Presenter.OnDismiss -= OnDismiss;
            DismissErrorAtEndOfAnimation();
            StartScaleOutAnimation();
        }

        private void DismissErrorAtEndOfAnimation()
        {
            Destroy(gameObject);
        }

        private void StartScaleInAnimation()
        {
            _animator.SetTrigger(ApplicationEvents.AnimationControllerClips.ScaleIn.ToString());
        }

        private void StartScaleOutAnimation()
        {
            _animator.SetTrigger(ApplicationEvents.AnimationControllerClips.ScaleOut.ToString());
        }
    }
}
