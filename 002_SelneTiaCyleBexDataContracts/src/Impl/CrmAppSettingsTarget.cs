/*
 * Reads a CRM target through the base class, then tags its Type as the app-settings kind.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class CrmAppSettingsTarget : CrmTarget, ICrmAppSettingsTarget
    {
        public override void Read(IJSonObject input)
        {
            base.Read(input);

            Type = CrmTargetType.AppSettingsCrmTarget;
        }
    }
}
