/*
 * Internal writable item that is refreshed from an IItemConfiguration.
 */
using System;
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.CyleBex.Domains.Collectables
{

    interface IMutableItem : IItem, IDisposable
    {
        void Update(IItemConfiguration itemConfiguration);
    }
}
