/*
 * Plays a named state from its start on layer 0 of whichever animator in the array
 * SetAnimatorIndex last selected. Index 0 is used by default.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Fx
{
    public class PlayAnimationState : MonoBehaviour
    {
        public Animator[] animator;
        private int animatorIndex;

        public void SetAnimatorIndex(int id)
        {
            this.animatorIndex = id;
        }

        public void PlayAnimation(string state)
        {
            if (this.animator[this.animatorIndex] != null)
            {
                this.animator[this.animatorIndex].Play(state, 0, 0f);
            }
        }
    }
}
