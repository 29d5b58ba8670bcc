/*
 * Sets the animated object's CanvasGroup to full opacity both when its animator enters and when it
 * leaves the state this behaviour sits on, whatever other states set; objects without a
 * CanvasGroup are left as they are.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Components.AnimationBehaviours
{
    public class IdleBehaviour : StateMachineBehaviour
    {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            CanvasGroup canvasGroup = animator.gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1;
            }
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            CanvasGroup canvasGroup = animator.gameObject.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1;
            }
        }
    }
}
