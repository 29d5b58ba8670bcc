/*
 * A piggy bank's id, name, unlock level, seed and current balance, a float percentage balance,
 * display strings and its catalog; CurrentPercBalance is its own value, not computed from the
 * balances here.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IPiggyBank
    {
        int Id { get; }

        string Name { get; }

        int UnlockLevel { get; }

        long SeedAmount { get; }
        
        long CurrentBalance { get; }
        
        float CurrentPercBalance { get; }

        string DisplayLevel { get; }

        string DisplayText { get; }

        ICatalog Catalog { get; }
    }
}
