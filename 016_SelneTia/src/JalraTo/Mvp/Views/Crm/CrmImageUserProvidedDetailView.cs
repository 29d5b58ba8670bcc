/*
 * Lets the player type text over a CRM image and submit it to the presenter. Each enable rewires
 * the deselect and submit listeners and applies the presenter's height ratio. That ratio, a
 * percentage, raises the text field's top anchor above its bottom anchor and switches input to
 * multi-line.
 */
using SelneTia.JalraTo.Mvp.Presenters.Crms;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Crm
{
    public class CrmImageUserProvidedDetailView : GenericCrmImageView<CrmImageUserProvidedDetailPresenter>
    {
        public TextMeshProUGUI TextField;
        public TMP_InputField InputField;
        public Button SubmitButton;

        /// <summary>
        /// Does not call base.OnEnable. Each enable removes the UI listeners before adding them
        /// again.
        /// </summary>
        protected override void OnEnable()
        {
            // Stops the image from taking pointer raycasts.
            Image.raycastTarget = false;
            InputField.onDeselect.RemoveListener(OnDeselect);
            InputField.onDeselect.AddListener(OnDeselect);
            // Applies the current ratio at once and again on each change.
            Presenter.TextFieldHeightRatio.AddListenerAndCallIt(UpdateTextFieldHeightRatio);
            SubmitButton.onClick.RemoveListener(Submit);
            SubmitButton.onClick.AddListener(Submit);
        }

        private void UpdateTextFieldHeightRatio(int heightRatio)
        {
            // A zero ratio leaves the anchors and line type as they are.
            if (heightRatio == 0)
            {
                return;
            }
            var anchorMinY = TextField.rectTransform.anchorMin;
            var anchorMaxY = TextField.rectTransform.anchorMax;
            // With a bottom anchor of 0.2 and a ratio of 50, the top anchor becomes 0.7; dividing
            // by 100f keeps the fraction instead of truncating it to zero.
            anchorMaxY.y = anchorMinY.y + heightRatio / 100f;
            TextField.rectTransform.anchorMax = anchorMaxY;
            InputField.lineType = TMP_InputField.LineType.MultiLineNewline;
        }

        private void OnDeselect(string text )
        {
            // Zeroed offsets make the rect fill exactly its anchors again.
            TextField.rectTransform.offsetMin = Vector2.zero;
            TextField.rectTransform.offsetMax = Vector2.zero;
        }

        private void Submit()
        {
            Presenter.OnSubmit(InputField.text);
            // Disabled after one submission; nothing in this class makes it interactable again.
            SubmitButton.interactable = false;
        }
    }
}
