/*
 * Shows a bubble of drop-rate labels next to a selected shop product, moving to the product's
 * height and popping in with a scale tween. Selecting the same product again while the bubble is
 * visible scales it out, and it starts hidden from Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;


namespace JalraTo.MVP.Views.Payments
{
    public class ShopProductBubbleView : MonoBehaviour
    {
        [SerializeField]
        private List<TextMeshProUGUI> _rateLabels;
        private Transform _selectedProduct;

        void Awake()
        {
            gameObject.SetActive(false);
        }

        public void SetData(Transform productTransform, List<string> dropRates)
        {
            // A second tap on the product already shown acts as a toggle and scales the bubble
            // out.
            if (_selectedProduct == productTransform && gameObject.activeSelf)
            {
                Hide();
                return;
            }

            // Labels beyond the number of rates are hidden, and rates beyond the number of labels
            // are dropped. Example: four labels and two rates show only the first two labels.
            for (int i = 0; i < _rateLabels.Count; i++)
            {
                if (i < dropRates.Count)
                {
                    _rateLabels[i].gameObject.SetActive(true);
                    _rateLabels[i].text = dropRates[i];
                }
                else
                {
                    _rateLabels[i].gameObject.SetActive(false);
                }
            }

            var position = transform.localPosition;
            position.y = productTransform.localPosition.y;
            transform.localPosition = position;
            _selectedProduct = productTransform;
            Show();
        }

        private void Show()
        {
            gameObject.SetActive(true);
            // Running tweens, including a pending hide, are killed first so OnHideComplete cannot
            // deactivate the bubble just shown.
            transform.DOKill();
            transform.localScale = Vector3.zero;
            transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }

        private void Hide()
        {
            transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).onComplete = OnHideComplete;
        }

        private void OnHideComplete()
        {
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            // Kills tweens still targeting this transform.
            transform.DOKill();
        }
    }
}
