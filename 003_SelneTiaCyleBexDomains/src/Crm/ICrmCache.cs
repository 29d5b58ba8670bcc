/*
 * Declares a cache of CRM entries, each stored with a shown time and looked up, checked or listed
 * by offer id.
 */
namespace SelneTia.CyleBex.Domains.Crm
{
    using System;
    using System.Collections.Generic;
    using Core.Types;
    using DataContracts;

    public interface ICrmCache
    {
        void Store(ICrm crm, DateTime shownTime);
        
        bool Exists(string offerId);
        
        ITuple<ICrm, DateTime> Get(string offerId);
        
        void Remove(ICrm crm);

        IEnumerable<ITuple<ICrm, DateTime>> Crms { get; }
    }
}
