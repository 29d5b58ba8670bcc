// Stand-in for DOTween's DOTweenComponent (DG.Tweening.Core): the hidden behaviour through which the frame loop plays the tweens.
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent _instance;

        /// <summary>Puts one on a hidden object that outlives scene loads, unless there is one.</summary>
        internal static void Create()
        {
            if (_instance != null)
            {
                return;
            }
            if (!ReferenceEquals(_instance, null))
            {
                // The old one was destroyed with the world it played in (engine quit or reset):
                // its tweens go with it.
                DOTween.Forget();
            }
            GameObject holder = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(holder);
            _instance = holder.AddComponent<DOTweenComponent>();
        }

        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
