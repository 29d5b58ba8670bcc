/*
 * On Awake, sizes its RectTransform to the screen width and half that height, for example 1080 by
 * 540.
 */
using UnityEngine;

namespace SelneTia.Framework.Utility.Unity
{
public class SplashScreenResizer : MonoBehaviour
{
   public void Awake()
   {
      GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.width / 2f );
   }
}
}
