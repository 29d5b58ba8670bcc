/*
 * Keeps a shine graphic on the top edge of a fill image by pinning its vertical anchors to the
 * fill amount every frame. Init must be given the mask before the first Update.
 */
namespace SelneTia.JalraTo.CashmanRewards.Views.Components
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class TopShinePositioner : MonoBehaviour
    {
        private RectTransform _fillTopShine;
        private Image _fillMask;

        public void Init(Image fillMask)
        {
            _fillMask = fillMask;
           
            EstablishTopShineRect();
        }

        private void EstablishTopShineRect()
        {
            // The shine must be a UI element; without a RectTransform, Init throws.
            _fillTopShine = GetComponent<RectTransform>();
            if (_fillTopShine == null)
            {
                throw new Exception(this + " Could not establish FillTopShine");
            }
        }

        private void Update()
        {
            UpdateTopFillShine();
        }

        private void UpdateTopFillShine()
        {
            Vector2 anchorMin = _fillTopShine.anchorMin;
            Vector2 anchorMax = _fillTopShine.anchorMax;
            Vector2 anchoredPosition = _fillTopShine.anchoredPosition;

            // A fill of 0.3 puts both anchors at 30% of the parent's height; zeroing the anchored
            // y leaves no offset from that line.
            anchorMin.y = _fillMask.fillAmount;
            anchorMax.y = _fillMask.fillAmount;
            anchoredPosition.y = 0;

            _fillTopShine.anchorMin = anchorMin;
            _fillTopShine.anchorMax = anchorMax;
            _fillTopShine.anchoredPosition = anchoredPosition;
        }
    }
}
