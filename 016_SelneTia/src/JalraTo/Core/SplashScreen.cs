/*
 * At Awake, sizes its RectTransform to a 2:1 box as wide as the screen.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Core
{
    public class SplashScreen : MonoBehaviour
    {
        private void Awake()
        {
            var rectTransform = GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(Screen.width, Screen.width/2);
        }
    }
}
