/*
 * A price as a float amount and a currency string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IPrice
    {
        float Amount { get; }
        
        string Currency { get; }
    }
}
