/*
 * Keeps a shine graphic pinned to the top edge of a filled Image. Each frame it copies the mask's
 * fill amount into this RectTransform's vertical anchors.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalraTo.CashmanRewards.Views.RewardMultiplier.Control.Components
{
    [RequireComponent(typeof(RectTransform))]
    public class TopShinePositioner : MonoBehaviour
    {
        [SerializeField]
        private Image _fillMask;

        private RectTransform _fillTopShine;

        private void Awake()
        {
            _fillTopShine = GetComponent<RectTransform>();
        }

        private void Update()
        {
            // fillAmount runs from 0 to 1, as anchors do, so a fill of 0.4 puts both anchors 40%
            // of the way up the parent.
            _fillTopShine.anchorMin = new Vector2(_fillTopShine.anchorMin.x, _fillMask.fillAmount);
            _fillTopShine.anchorMax = new Vector2(_fillTopShine.anchorMax.x, _fillMask.fillAmount);

            // Zeroing the y offset places the shine exactly on the anchor line.
            _fillTopShine.anchoredPosition = new Vector2(_fillTopShine.anchoredPosition.x, 0);
        }
    }
}
