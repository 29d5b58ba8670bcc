/*
 * Raises AnimationEndEvent with the animator each time the animator enters the state this
 * behaviour is attached to; with no subscribers nothing happens.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Components.AnimationBehaviours
{
    public class EndAnimationBehaviour : StateMachineBehaviour
    {
        public event Action<Animator> AnimationEndEvent;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (AnimationEndEvent != null)
            {
                AnimationEndEvent(animator);
            }
        }
    }
}
