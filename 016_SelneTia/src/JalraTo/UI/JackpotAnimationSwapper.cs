/*
 * Lets callers hand an integer trigger to any concrete subclass.
 */
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public abstract class JackpotAnimationSwapper : MonoBehaviour
    {
        public abstract void SetTrigger(int trigger);
    }
}
