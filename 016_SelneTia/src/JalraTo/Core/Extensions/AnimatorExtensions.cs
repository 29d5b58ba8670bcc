using UnityEngine;

namespace SelneTia.JalraTo.Core.Extensions
{
    /// <summary>
    /// Helpers for driving an Animator by its parameters.
    /// </summary>
    public static class AnimatorExtensions
    {
        /// <summary>
        /// Clears every pending trigger, so one left over cannot fire with the next; with rebind
        /// the animator also goes back to its default state.
        /// </summary>
        public static void ResetParametersAnimator(this Animator animator, bool rebind)
        {
            foreach (AnimatorControllerParameter parameter in animator.parameters)
            {
                if (parameter.type == AnimatorControllerParameterType.Trigger)
                {
                    animator.ResetTrigger(parameter.nameHash);
                }
            }

            if (rebind)
            {
                animator.Rebind();
            }
        }
    }
}
