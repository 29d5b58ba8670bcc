/*
 * Lets views open the help center by forwarding to the Zendesk component, which is fetched from
 * the model locator on first access and then reused.
 */
using SelneTia.CyleBex.Integration.Zendesk;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;

namespace SelneTia.Framework.Mvp.Models.Zendesk
{
    public class ZendeskModel : Model, IZendeskModel
    {
        private ZendeskComponent _zendeskComponent;

        public ZendeskModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {
        }
        
        /// <summary>
        /// Subclasses reach the same cached component through this protected property.
        /// </summary>
        protected ZendeskComponent ZendeskComponent
        {
            get
            {
                if (_zendeskComponent == null)
                    _zendeskComponent = Locator.GetCoreTechComponent<ZendeskComponent>();
                return _zendeskComponent;
            } 
        }

        public void ShowHelpCenter()
        {
            ZendeskComponent.ShowHelpCenter();
        }
    }
}
