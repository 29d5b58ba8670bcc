/*
 * Fires an animator trigger and, once the named state on layer 0 has been entered and then left,
 * waits two seconds and calls back with that state's name. The animator comes from
 * GameObjectWithAnimator, or from this object when that is unset, and is looked up on Start or on
 * first use. The wait runs on the shared coroutine scheduler, not on this component.
 */
using System;
using System.Collections;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using UnityEngine;

public class TriggerAnimation : MonoBehaviour
{
    public GameObject GameObjectWithAnimator;

    private Action<string> _animationEndCallback;

    private Animator _animator;

    private string _currentStateName;

    public Animator Animator
    {
        get
        {
            if (_animator == null)
            {
                InitAnimator();
            }

            return _animator;
        }
    }

    private void Start()
    {
        InitAnimator();
    }

    private void InitAnimator()
    {
        if (GameObjectWithAnimator == null)
        {
            GameObjectWithAnimator = gameObject;
        }

        _animator = GameObjectWithAnimator.GetComponent<Animator>();
        // Rebind sets up an animator that is not yet initialized, so a trigger can be set straight
        // away.
        if (!_animator.isInitialized)
        {
            _animator.Rebind();
        }
    }

    public void LaunchTriggerAnimation(string triggerName, string stateName, Action<string> callback)
    {
        Animator.SetTrigger(triggerName);
        // A second launch before the first finishes overwrites the state name and callback that
        // the first coroutine also reads.
        _currentStateName = stateName;
        _animationEndCallback = callback;

        SelneTia.Framework.Utilities.SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(OnAnimationComplete());
    }

    private IEnumerator OnAnimationComplete()
    {
        // If the state is never entered, this wait never ends and the callback never runs.
        yield return new WaitUntil(() =>
        {
            bool isStateMatching = Animator.GetCurrentAnimatorStateInfo(0).IsName(_currentStateName);

            return isStateMatching;
        });

        // The second wait ends on the first frame the layer is in any other state, including a
        // transition's target.
        yield return new WaitUntil(() =>
        {
            bool isStateMatching = Animator.GetCurrentAnimatorStateInfo(0).IsName(_currentStateName);

            return !isStateMatching;
        });

        yield return new WaitForSeconds(2f);

        if (_animationEndCallback != null)
        {
            _animationEndCallback(_currentStateName);
        }
    }
}
