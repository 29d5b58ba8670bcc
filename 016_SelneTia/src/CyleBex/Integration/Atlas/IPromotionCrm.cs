/*
 * Exposes a single read-only ICrm through the Crm property.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Integration.Atlas
{
    public interface IPromotionCrm
    {
        ICrm Crm { get; }
    }
}
