/*
 * Returns the offer JSON. The cast throws for items that are not CrmItem.
 */
using SelneTia.CyleBex.Domains.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domains.Crm
{
    public static class Extension
    {
        public static string ToJsonString(this ICrmItem item)
        {
            return ((CrmItem)item).Crm.Json;
        }
    }
}
