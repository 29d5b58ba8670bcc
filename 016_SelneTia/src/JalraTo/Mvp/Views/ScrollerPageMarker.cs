/*
 * Shows one page marker: the disabled image is always on, and the enabled image is shown only for
 * the active page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views
{
    public class ScrollerPageMarker : MonoBehaviour
    {
        [SerializeField]
        private Image _enabledImage;
        
        [SerializeField]
        private Image _disableImage;
        
        public void SetEnabled(bool active)
        {
            _disableImage.enabled = true;
            _enabledImage.enabled = active;
        }
    }
}
