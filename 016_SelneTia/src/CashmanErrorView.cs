/*
 * Shows the error presenter's texts and scales in with the Animator when it starts; when the
 * presenter raises OnDismiss, it unsubscribes, destroys its game object and triggers the
 * scale-out. Its Start calls InitListeners itself, as the base view's Start does.
 */
using SelneTia.Framework.Mvp.Views;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CashmanErrorView : DefaultErrorView
{
    private Animator _animator;

    private void Start()
    {
        // Bind title, message and button state before the scale-in starts, so the popup shows its
        // content as it appears.
        InitListeners();
        Presenter.OnDismiss += OnDismiss;

        _animator = GetComponent<Animator>();
        StartScaleInAnimation();
    }

    private void OnDismiss()
    {
        // Unsubscribing first means a second dismiss event no longer reaches this handler.
        Presenter.OnDismiss -= OnDismiss;

        DismissErrorAtEndOfAnimation();
        StartScaleOutAnimation();
    }

    private void DismissErrorAtEndOfAnimation()
    {
        Object.Destroy(gameObject);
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
