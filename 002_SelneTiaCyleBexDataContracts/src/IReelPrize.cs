/*
 * A prize id placed at a reel position.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IReelPrize
    {
        int Position { get; }
        
        int Id { get; } 
    }
}
