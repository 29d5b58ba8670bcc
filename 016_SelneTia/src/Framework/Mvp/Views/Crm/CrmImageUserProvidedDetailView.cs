/*
 * Adds a text input to the image view: the presenter's height ratio stretches the text field, and
 * the submit button sends the typed text to the presenter.
 */
using SelneTia.Framework.Mvp.Presenters.Crm;
using UnityEngine.Scripting;
using UnityEngine.UI;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Views.Crm
{
    public class CrmImageUserProvidedDetailView : GenericCrmImageView<CrmImageUserProvidedDetailPresenter>
    {
        public Text TextField;
        public InputField InputField;
        public Button SubmitButton;

        protected override void OnEnable()
        {
            base.OnEnable();
            Presenter.TextFieldHeightRatio.AddListenerAndCallIt(UpdateTextFieldHeightRatio);
            // Removing before adding keeps a single Submit listener across repeated enables.
            SubmitButton.onClick.RemoveListener(Submit);
            SubmitButton.onClick.AddListener(Submit);
        }

        private void UpdateTextFieldHeightRatio(int heightRatio)
        {
            if (heightRatio == 0)
            {
                return;
            }
            var initialY = TextField.rectTransform.anchorMin;
            var anchorMax = TextField.rectTransform.anchorMax;
            // The ratio is a percentage of the parent's height above anchorMin: anchorMin.y 0.2
            // and ratio 30 give anchorMax.y 0.5. A ratio of 0 returns earlier and keeps the
            // prefab's layout.
            anchorMax.y = initialY.y + (heightRatio / 100f);
            TextField.rectTransform.anchorMax = anchorMax;

            InputField.lineType = InputField.LineType.MultiLineNewline;
        }

        private void Submit()
        {
            // Reads InputField.text, not the rendered Text component.
            Presenter.OnSubmit(InputField.text);
        }
    }
}
