/*
 * Base for CRM popups with several buttons. After a successful base Initialize, it stores the
 * subclass's extracted targets as the bound data source, and a button press reports a click
 * carrying the button index and any subclass payload.
 */
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Mvp.Presenters.Crms
{
    public abstract class GenericCrmMultipleOptionsPresenter<T> : GenericCrmPresenter
    {
        private readonly MutableBindableProperty<T> _buttonDataSource = new MutableBindableProperty<T>();
        public BindableProperty<T> ButtonDataSource { get { return _buttonDataSource; } }

        public abstract int GetDataSourceCount { get; }

        public abstract bool IsDataSourceValid { get; }

        public override bool Initialize(Crm crm)
        {
            bool result = base.Initialize(crm);

            if (result)
            {
                _buttonDataSource.Value = ExtractTargets(crm);
            }

            return result;
        }

        protected abstract T ExtractTargets(Crm crm);

        protected virtual IDictionary<string, string> CreateClickPayloadData(int selectedIndex)
        {
            return null;
        }

        public IPromise ClickedButtonWithIndex(int buttonIndex)
        {
            var data = CreateClickPayloadData(buttonIndex);
            // Passes Open for banners and Click otherwise, along with the index, and returns the
            // model's promise to the caller.
            return CrmModel.ClickCrm(Crm, data, ClickCrmAction, buttonIndex);
        }
    }
}
