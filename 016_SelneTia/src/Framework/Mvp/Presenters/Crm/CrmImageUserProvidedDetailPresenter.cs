/*
 * Copies the text field height ratio and the detail type from a user-detail target and ignores
 * taps on the image. On submit, it records the click with a single entry that holds the entered
 * text.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Presenters.Crm
{
    public class CrmImageUserProvidedDetailPresenter : GenericCrmPresenter
    {
        private CrmUserDetailType _detailType;
        private string _detailTypeString;
        private readonly MutableBindableProperty<int> _textFieldHeightRatio = new MutableBindableProperty<int>();

        public BindableProperty<int> TextFieldHeightRatio
        {
            get
            {
                return _textFieldHeightRatio;
            }
        }

        public override void Initialize(SelneTia.CyleBex.Domain.Crm.ICrmItem crm)
        {
            base.Initialize(crm);
            var target = crm.DeliveryMethod.Target as ICrmUserProvidedDetailTarget;
            _textFieldHeightRatio.Value = target.TextFieldHeightRatio;
            _detailType = target.DetailType;
            _detailTypeString = target.DetailTypeString;
        }

        public override void Clicked()
        {
        }

        public void OnSubmit(string data)
        {
            // The key is the target's DetailTypeString: a key "abc" and input "xyz" give one pair
            // abc=xyz, which the base Clicked records before going back.
            var trustedLocationDetails = new Dictionary<string, string>
            {
                {_detailTypeString, data}
            };
            base.Clicked(trustedLocationDetails);
        }
    }
}
