/*
 * Shows a form CRM. Initialize copies the form's text-field height ratio, form type and form-type
 * key from the display action, but only when the base image checks passed.
 */
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;

namespace SelneTia.JalraTo.Mvp.Presenters.Crms
{
    public class CrmImageUserProvidedDetailPresenter : GenericCrmPresenter
    {
        private readonly MutableBindableProperty<int> _textFieldHeightRatio = new MutableBindableProperty<int>();
        public BindableProperty<int> TextFieldHeightRatio { get { return _textFieldHeightRatio; } }

        private FormType _formType;

        private string _formTypeString;

        public override bool Initialize(Crm crm)
        {
            bool result = base.Initialize(crm);

            if (result)
            {
                var formDisplayAction = crm.DisplayAction as ILiveOpsFormDisplayAction;
                _textFieldHeightRatio.Value = formDisplayAction.TextFieldHeightRatio;
                _formType = formDisplayAction.FormType;
                _formTypeString = formDisplayAction.FormTypeString;
            }
            return result;
        }

        /// <summary>
        /// Left empty so that generic button clicks send nothing; the click is reported only by
        /// OnSubmit, once the user's text is ready.
        /// </summary>
        public override void Clicked(IDictionary<string, string> data = null)
        {
        }

        public void OnSubmit(string data)
        {
            // The payload has a single entry keyed by the form-type string, for example
            // {formTypeString: entered text}.
            IDictionary<string, string> nameDictionary = new Dictionary<string, string>
            {
                { _formTypeString, data }
            };
            base.Clicked(nameDictionary);
        }
    }
}
