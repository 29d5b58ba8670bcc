/*
 * Forwards help-center requests to the Zendesk integration held by the shared context.
 */
using SelneTia.CyleBex.Integration.Logging;

namespace SelneTia.Framework.Mvp.Models.Zendesk.Impl
{
    public class ZendeskModel : Model, IZendeskModel
    {
        public void ShowHelpCenter()
        {
            CoreTechContext.Zendesk.ShowHelpCenter();
        }
    }
}
