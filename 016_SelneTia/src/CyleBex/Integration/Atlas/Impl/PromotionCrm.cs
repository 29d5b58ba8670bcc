/*
 * Holds an ICrm behind the IPromotionCrm interface; the constructor leaves Crm null until a caller
 * sets it.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Integration.Atlas.Impl
{
    internal class PromotionCrm : IPromotionCrm
    {
        public PromotionCrm()
        {
            
        }

        public ICrm Crm { get; set; }
    }
}
