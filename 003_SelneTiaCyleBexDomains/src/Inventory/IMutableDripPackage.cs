/*
 * Internal drip package view that can be refreshed from a DataContracts drip package.
 */
namespace SelneTia.CyleBex.Domains.Inventory
{
    using DataContracts;

    internal interface IMutableDripPackage : IDripPackage
    {
        void Update(DataContracts.IDripPackage dripPackage);

    }
}
